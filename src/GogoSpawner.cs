/*
 * Spawns one dancing actor at its own transform, picking the pistol or rifle prefab from the
 * player's weapon, and serves as that actor's world, supplying the path, the start and end scale
 * and the signal check. showGirl creates the actor and arms a delay. Update counts the delay down,
 * respawns the actor and keeps its clip line on the spawner. hideGirl kills the actor, and
 * onActorDead destroys it and frees the slot for the next showGirl.
 */
using UnityEngine;
using AI;

class GogoSpawner : MonoBehaviour, IAIWorld
{
    public Actor prefabPistol;
    public Actor prefabRifle;
    public Spline path;

    public float startScale = 0.25f;
    public float endScale = 1.0f;

    public float clipLineX;

    Actor _actor = null;

    public System.Func<GogoSpawner, bool> OnCheckSignal;
    public System.Action OnActorHit;

	// Use this for initialization
	void Start ()
    {
        if (!Application.isPlaying)
            return;
	}

    private float _beforeSpawnTime = -1;
    public void showGirl(float spawnDelay)
    {
        // Only one actor exists at a time; a call while one exists is ignored, delay included.
        if (_actor != null)
            return;
        
        GameObject go = Instantiate(GameManager.S.player.currentWeapon == GameData.Weapon.pistol ?
                                    prefabPistol.gameObject : prefabRifle.gameObject) as GameObject;
        _actor = go.GetComponent<Actor>();

        go.transform.position = transform.position;
        go.transform.rotation = transform.rotation;
        go.transform.localScale = Vector3.one;

        _actor.autostart = false;
        tk2dBaseSprite spr = _actor.GetComponent<tk2dBaseSprite>();

        spr.scale = new Vector3(startScale, startScale, startScale);
        _actor.init(this, 0, 0, false, false);

        // A negative value means no pending spawn, and zero or more is counted down in Update,
        // e.g. 0.5 respawns the actor about half a second of game time later.
        _beforeSpawnTime = spawnDelay;
        _actor.setClippingX(transform.position.x + clipLineX, true);
        // Raises OnActorHit once the actor's AI enters death mode.
        _actor.AIController.OnModeChanged += (mode) =>
            {
                if(mode == AIController.AIMode.death)
                {
                    if (OnActorHit != null)
                        OnActorHit();
                }
            };
    }

    public void hideGirl()
    {
        if (_actor != null)
            _actor.kill();
    }

    public void onActorDead()
    {
        if(_actor != null)
        {
            _actor.clear();
            Destroy(_actor.gameObject);
            _actor = null;
        }
    }

    public bool hasGirl()
    {
        return _actor != null;
    }

    void Update()
    {
        if(_beforeSpawnTime >= 0)
        {
            _beforeSpawnTime -= ttCore.GameTime.deltaTime;
            if(_beforeSpawnTime <= 0)
            {
                _beforeSpawnTime = -1;
                _actor.respawn();
            }
        }

        if(_actor != null)
            _actor.setClippingX(transform.position.x + clipLineX, _actor.AIMode != AIController.AIMode.death);
    }

    #region IAIWorld implementation
    public void openWindow()
    {
        
    }
    public void closeWindow(bool autoclose)
    {
        
    }
    public Spline Path
    {
        get { return path; }
    }
    public Vector2 PathScale
    {
        get { return new Vector2(startScale, endScale); }
    }
    public bool isSignalReady()
    {
        return OnCheckSignal != null ? OnCheckSignal(this) : true;
    }
    public void applyFade(float k)
    {
        
    }
    public void sendEvent(string e)
    {
        
    }
    #endregion
}
