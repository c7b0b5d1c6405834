/*
 * Spawns thieves at this place behind an optional door, with no window animation. The first thief
 * appears once there is no door or its IOnceOpenedDoor reports open. After a death the thief
 * object is destroyed and, unless the stop flag for the current weapon is set, a new one spawns
 * after a delay drawn from respawnTime. openWindow and closeWindow answer the actor immediately.
 */
using UnityEngine;
using AI;
using ttCore;

class SpawnThiefPlace : MonoBehaviour, IAIWorld
{
	private Actor _actor;
	public bool flipClipping = false;
    public GameObject door;
    private IOnceOpenedDoor _door;

    public Spline path;
    public float clipLineX = 0f;

    public bool stopOnPistol = false;
    public bool stopOnRifle = false;
    public Actor[] prefabs;

    public float scale = 1f;

    /// <summary>
    /// Lets the door trigger only the first spawn; later spawns come from the countdown.
    /// </summary>
    private bool _firstSpawn = true;
    /// <summary>
    /// Respawn countdown in seconds; -1 means no respawn is pending.
    /// </summary>
    private float _beforeSpawnTime = -1;

    public Vector2 respawnTime = new Vector2(5f, 10f);

    private void Start()
    {
        if (!Application.isPlaying) return;

        _door = door ? door.GetComponentI<IOnceOpenedDoor>() : null;
    }

	private void _spawn() 
	{
        Actor p = prefabs[Random.Range(0, prefabs.Length)];
		GameObject actor = Instantiate(p.gameObject) as GameObject;
		
		_actor = actor.GetComponent<Actor>();
		// Unlike SpawnPlace, the thief is parented under the level's actor root and respawned
		// immediately, with no offsets, side spawn, mirroring or fade.
		actor.transform.parent = Level.S.ActorRoot.transform;
		actor.transform.position = transform.position;
		actor.transform.rotation = transform.rotation;
		actor.transform.localScale = Vector3.one;
        _actor.autostart = false;
		if(scale != 1) {
		    var sprite = _actor.GetComponent<tk2dBaseSprite>();
		    sprite.scale = new Vector3(scale, scale, scale);
		}
        _actor.init(this, 0, 0, false, false, false);

        _actor.setClippingX(transform.position.x + clipLineX, flipClipping);

		_actor.respawn();
	}
	
	public void onActorDead()
	{
		// The dead thief is destroyed here, so _actor must be set when this is called.
		Object.Destroy(_actor.gameObject);
		_actor = null;
		if (GameManager.S.player.currentWeapon == GameData.Weapon.pistol && stopOnPistol)
		{
			return;
		}
		if (GameManager.S.player.currentWeapon == GameData.Weapon.rifle && stopOnRifle)
		{
			return;
		}
		_beforeSpawnTime = respawnTime.randomRange();
	}

	private void Update()
	{
        if (GameTime.gamePaused)
            return;

		if (!Application.isPlaying) return;

        if (door == null || (_door != null && _door.IsOpened))
        {
            if (_actor == null && _firstSpawn)
            {
                _firstSpawn = false;
                _spawn();
            }
	    }

		if (_beforeSpawnTime >= 0) {
			_beforeSpawnTime -= GameTime.deltaTime;
			if(_beforeSpawnTime <= 0f) {
				_beforeSpawnTime = -1f;
				_spawn();
			}
		}

		if(_actor != null) {
			_actor.setClippingX(transform.position.x + clipLineX, flipClipping);
		}
	}

	public void openWindow() {
		
		if (_actor != null)
		{
			_actor.worldAnimFinished(Actor.Anim.world_open);
		}
	}
	
	public void closeWindow(bool autoclose) {
		
		if(_actor != null) {
			_actor.worldAnimFinished(Actor.Anim.world_close);
		}
	}

    #region IAIWorld implementation

    public bool IsUsed
    {
        get
        {
            return _actor != null;
        }
    }

    public Spline Path
    {
        get { return path; }
    }

    public Vector2 PathScale
    {
        get { return new Vector2(scale, scale); }
    }
    

    /// <summary>
    /// Always false, so this place never reports signals as ready.
    /// </summary>
    public bool isSignalReady()
    {
        return false;
    }

    public void applyFade(float k)
    {

    }

    public void sendEvent(string e)
    {

    }

    #endregion
}
