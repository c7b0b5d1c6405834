/*
 * A base class for thieves. It keeps the hat renderer hidden until a pistol hit knocks the hat
 * off. It destroys the thief's GameObject once the actor is dead. It also offers _spawnItem, which
 * subclasses call from their hit handlers to drop an item actor at a given transform.
 */
using UnityEngine;
using GameData;

abstract class BaseThief : Actor {
#region Inspector Settings

    public GameObject hat;

#endregion // Inspector Settings

#region Interface Functions

    public override void Start() {
        // The hat's renderer is hidden at Start and turned on only when the hat is knocked off.
        if (hat != null) _hatRenderer = hat.GetComponent<MeshRenderer>();
        if (_hatRenderer != null) _hatRenderer.enabled = false;
	}

    protected override void _onActorDead() {
        base._onActorDead();

        GameObject.Destroy(gameObject);
    }

    protected override void _onHit(Weapon weapon) {
    
        // Only a pistol hit knocks the hat off. The reference is cleared on every
        // hit, so the hat can fall at most once.
        if (hat != null && GameManager.S.player.currentWeapon == Weapon.pistol) {
            Destructable hatDs = hat.GetComponent<Destructable>();
            if (hatDs != null) {
                _hatRenderer.enabled = true;
                hatDs.kill();
            }
        }
        hat = null;
        _hatRenderer = null;

        base._onHit(weapon);
    }

#endregion // Interface Functions

#region Internal

    MeshRenderer _hatRenderer = null;

	/// <summary>
	/// Creates the item under the level's actor root. It copies the source's world position,
	/// rotation and local scale, then shifts local z by zCorrect. A null prefab or a failed
	/// instantiation returns with nothing spawned.
	/// </summary>
	protected static void _spawnItem(Transform transform, GameObject prefab, bool spawnKilled, float zCorrect = 0.0f) {
        if (prefab == null) return;

        GameObject item = GameObject.Instantiate(prefab) as GameObject;
        if (item == null) return;

        Actor itemActor = item.GetComponent<Actor>();

        item.transform.parent = Level.S.ActorRoot.transform;
        item.transform.position = transform.position;
        item.transform.rotation = transform.rotation;
        item.transform.localScale = transform.localScale;

        item.transform.setZ(item.transform.localPosition.z + zCorrect);

        itemActor.autostart = false;
        // Mirroring follows the screen half, for example with width 1024 a local x of 300 lies
        // below 512, so mirrorX is true.
        bool mirrorX = transform.localPosition.x < Level.S.ScreenRect.width / 2.0f;
        itemActor.init(null, 0.0f, 0.0f, false, mirrorX, false);
        itemActor.respawn();
        // When spawnKilled is set, the item is killed right after respawn, as ChickenThief does.
        if (spawnKilled) itemActor.kill();
    }

#endregion // Internal

} // class 'BaseThief'
