/*
 * Spawns robbers from a random prefab at this place, first in Start and again after each death,
 * each time after a delay drawn from respawnTime. The respawn cycle stops on a death while the
 * player holds the pistol or rifle and the matching stop flag is set.
 */
using UnityEngine;

class SpawnRobberPlace : SpawnPlace
{

	public Vector2 respawnTime = new Vector2(5f, 10f);
	public bool stopOnPistol = false;
    public bool stopOnRifle = false;

	public Actor[] prefabs;

    /// <summary>
    /// Returning false makes isInGame false for every robber place.
    /// </summary>
    public override bool canAutoSpawn
    {
        get
        {
            return false;
        }
    }

	protected override void Start()
	{
		base.Start();
		if (!Application.isPlaying) return;

		spawn(_spawn(), respawnTime.randomRange(), false);
	}

	public override void onActorDead() 
	{
		base.onActorDead();
		if (GameManager.S.player.currentWeapon == GameData.Weapon.pistol && stopOnPistol)
		{
			return;
		}
		if (GameManager.S.player.currentWeapon == GameData.Weapon.rifle && stopOnRifle)
		{
			return;
		}
		spawn(_spawn(), respawnTime.randomRange(), false);
	}
	
	private GameObject _spawn() {
        Actor p = prefabs[Random.Range(0, prefabs.Length)];
        return Instantiate(p.gameObject) as GameObject;
	}
}
