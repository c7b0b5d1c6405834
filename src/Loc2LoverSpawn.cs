/*
 * Drives a two-stage scene as the world of both actors. The first Update starts the normal actor.
 * When it dies, doSpawn switches to the escape actor, respawns it and shows a sheet animation.
 * Each animation the escape actor starts selects which spline the world exposes as Path. applyFade
 * changes its alpha only on the jump path. Window open and close events go to whichever actor is
 * current.
 */
using UnityEngine;
using AI;

class Loc2LoverSpawn : MonoBehaviour, IAIWorld
{
    public Loc2Lover normalLover;
    public Loc2LoverEscape escapeLover;

    public Spline pathJump;
    public Spline pathDown;
    public Spline pathFall;
    public Spline pathRun;

    public tk2dSpriteAnimator sheet;

	// Use this for initialization
	void Start ()
    {
        if (!Application.isPlaying)
            return;

        // Nothing is current until Update starts the normal actor; the escape actor and the sheet
        // stay hidden until doSpawn.
        _path = null;
        _actor = null;
        sheet.setVisible(false);
        escapeLover.ActorVisible = false;

        normalLover.OnActorDead += (actor) =>
        {
            doSpawn();
        };

        // pathJump, pathDown, pathFall, pathRun
        escapeLover.OnAnimationStart += (a) =>
        {
            // Alpha is 1 for every animation except jump, which starts at 0 and is then set
            // through applyFade.
            float fadeK = 1.0f;
            switch(a)
            {
                case Actor.Anim.jump:
                    _path = pathJump;
                    fadeK = 0;
                    break;
                case Actor.Anim.walk:
                    _path = pathDown;
                    break;
                case Actor.Anim.drop:
                    _path = pathFall;
                    break;
                case Actor.Anim.run:
                    _path = pathRun;
                    break;
                // Animations without a path, such as wound, leave Path null.
                default:
                    _path = null;
                    break;
            }

            escapeLover.AlphaK = fadeK;
        };
	}

    public void doSpawn()
    {
        Debug.Log("doSpawn");
        _actor = escapeLover;

        // The escape actor is started with no offset, no side spawn and no mirroring.
        escapeLover.init(this, 0, 0, false, false);
        escapeLover.respawn();

        sheet.setVisible(true);
        sheet.Play("sheet_anim");
    }

    void Update()
    {
        // Runs once, from the first Update; unlike the escape actor, normalLover takes its
        // mirroring from its own autoMirrorX.
        if(!_isStarted)
        {
            _isStarted = true;
            _actor = normalLover;

            normalLover.init(this, 0, 0, false, normalLover.autoMirrorX);
            normalLover.respawn();
        }
    }

	#region IAIWorld implementation

    private Spline _path;
    private Actor _actor;
    public Spline Path
    {
        get { return _path; }
    }

    public Vector2 PathScale
    {
        get { return Vector2.one; }
    }

    public void openWindow()
    {
        if(_actor != null)
            _actor.worldAnimFinished(Actor.Anim.world_open);
    }

    public void closeWindow(bool autoclose)
    {
        if (_actor != null)
            _actor.worldAnimFinished(Actor.Anim.world_close);
    }

    public void onActorDead() {  }

    public bool isSignalReady()
    {
        return true;
    }

    public void applyFade(float k)
    {
        if (_path != pathJump)
            return;

        escapeLover.AlphaK = k;
    }

    public void sendEvent(string e)
    {
    }

    #endregion

    private bool _isStarted;
}
