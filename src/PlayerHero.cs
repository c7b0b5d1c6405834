/*
 * Base class for the player's hero, holding shared rules for life, ammo, aiming and sitting, while
 * subclasses supply animation state and firing visuals through the abstract hooks. beginFire,
 * continueFire and _tryShoot check IsAlive, _fireEnabled and rounds before reaching the hooks.
 * kill and disableFire call endFire before changing state. A maxRounds of zero or less means
 * rounds are never counted or refilled.
 */
using Core;
using UnityEngine;

abstract class PlayerHero : MonoBehaviour, ISoundCharacter
{
    public AudioClip[] shootSound;
	public float sectorOffsetY = 200f;
	public bool minigunFire;

	public int maxRounds;
	int _currentRounds;
	public AudioClip sSitDown;

	public int CurrentRounds {
		get { return _currentRounds; }
	}

	public bool IsAlive { get; private set; }

	public void Awake()
	{
	    if (!Application.isPlaying)
	    {
	        return;
	    }

		// The magazine starts full; with maxRounds 0 it stays 0, which the ammo checks treat as
		// unlimited.
		_currentRounds = maxRounds;

		CanSitDown = true;

		IsAlive = true;
	}

    protected abstract tk2dSprite HatView { get; }

	public void Start ()
	{
        if (!Application.isPlaying)
        {
            return;
        }

        // Subclass setup runs first, so HatView can depend on it before being hidden.
        _onStart ();
	    if (HatView != null)
        {
            HatView.setVisible(false);
	    }
	}

	/// <summary>
	/// Handles named events coming from the hero's animation clips. Unrecognised names are ignored.
	/// </summary>
	protected void _onAnimationEvent(string name)
	{
		if (name == "slowBegin")
		{
		    ttCore.GameTime.setTimeScale(0.1f, 5);
		}
		else if (name == "slowEnd")
		{
			GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sHeroFall);
            ttCore.GameTime.setTimeScale(1, 5);
		}
		else if (name == "laughBegin")
		{
			Level.S.setLaughMode(true);
		}
		else if (name == "laughEnd")
		{
			Level.S.setLaughMode(false);
		}
		else if (name == "sHeroPantsDown")
		{
			GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sHeroPantsDown);
		}
		else if (name == "sHeroPantsUp")
		{
			GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sHeroPantsUp);
		}
	}

	public void Update ()
    {
        if (!Application.isPlaying)
        {
            return;
        }

		_onUpdate(ttCore.GameTime.deltaTime);
	}

	public virtual void sitDown()
	{
		reload();
		GameManager.S.prefabs.playOneShot(sSitDown);
	}

    public virtual void standUp()
    {

    }

	public void forceStandUp()
	{
		CanSitDown = false;
	    standUp();
	}

	public void doHit()
    {
        if (!IsAlive)
        {
            return;
        }

        State = Actor.Anim.hit;
	}

	public void kill()
	{
        if (!IsAlive)
        {
            return;
        }

        // endFire is called before IsAlive is cleared because it does nothing once the hero is
        // dead, so any minigun stream is stopped first.
        endFire(Vector3.zero);
		CanSitDown = false;
		IsAlive = false;
		State = Actor.Anim.death;
	}

	public void doKakaAnim()
	{
        if (!IsAlive)
        {
            return;
        }

        GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sHeroKaka);
		State = Actor.Anim.kaka;
	}

	public void doPantsAnim()
	{
        if (!IsAlive)
        {
            return;
        }

        State = Actor.Anim.pants;
	}

    public bool CanSitDown { get; private set; }

	public void playShootSound()
	{
		if (!Core.GlobalSettings.S.soundEnabled)
			return;
		if (shootSound == null || shootSound.Length == 0)
			return;

	    GameManager.S.prefabs.playOneShot(shootSound);
	}

	public void setBigLaughNext(bool v)
	{

	}
    bool _fireEnabled = true;

	public void beginFire(Vector3 targetPos)
	{
	    if (!IsAlive || !_fireEnabled)
	    {
	        return;
	    }

		// Empty magazine: a subclass may refill it through _tryAutoReload, otherwise the empty
		// sound plays. Either way this shot is skipped.
		if (maxRounds > 0 && _currentRounds <= 0)
		{
			if (!_tryAutoReload())
				GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sHeroEmpty);

			return;
		}

		Vector3 myHeroPos = transform.position;
        myHeroPos.y += sectorOffsetY;

		Vector3 toTarget = (myHeroPos - targetPos).normalized;
		// Angle is measured from straight up with positive values to the left, wrapped into (-180,
		// 180]. Example: a target directly left gives toTarget (1,0), so atan2 returns 0 and angle
		// becomes 90, which means left. A target directly right gives 180+90=270, which wraps to
		// -90 and means right.
		float angle = Mathf.Atan2(toTarget.y, toTarget.x) * Mathf.Rad2Deg + 90;
		
		if (angle > 180)
			angle -= 360;

		_onFire(angle, targetPos, angle > 0 ? Direction.left : Direction.right);
	}

	public void continueFire(Vector3 targetPos)
	{
		if (!minigunFire)
			return;

	    // Stops the stream when the hero dies, runs out of rounds or has fire disabled.
	    // Auto-reload is attempted only while fire is still enabled.
	    if (!IsAlive || (maxRounds > 0 && _currentRounds <= 0) || !_fireEnabled)
	    {
	        endFire(targetPos);

            if(_fireEnabled)
                _tryAutoReload ();

	        return;
	    }

	    Vector3 myHeroPos = transform.position;

	    myHeroPos.y += sectorOffsetY;

	    Vector3 toTarget = (myHeroPos - targetPos).normalized;
	    float angle = Mathf.Atan2(toTarget.y, toTarget.x)*Mathf.Rad2Deg + 90;

	    if (angle > 180)
	        angle -= 360;

		_onContFire(angle, targetPos, angle > 0 ? Direction.left : Direction.right);
	}

	public void endFire(Vector3 targetPos)
	{
		// Only minigun heroes keep a stream running that needs an end call.
		if (!minigunFire || !IsAlive)
			return;

		_onEndFire();
	}

	protected abstract void _onStart ();
    public abstract bool canHit();
    protected abstract void _onUpdate (float dt);
	protected abstract void _onFire(float angleDeg, Vector3 targetPos, Direction side);
	protected abstract void _onContFire(float angleDeg, Vector3 targetPos, Direction side);
	protected abstract void _onEndFire();

	protected abstract Actor.Anim State { get; set; }

	protected virtual bool _tryAutoReload()
	{
		return false;
	}

	protected bool _tryShoot()
	{
	    if (!IsAlive || !_fireEnabled)
	    {
	        return false;
	    }

	    if (maxRounds > 0 && _currentRounds <= 0)
		{
			if (!_tryAutoReload())
				GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sHeroEmpty);

			return false;
		}
		
		// With unlimited ammo _currentRounds stays 0, so nothing is decremented and the shot still
		// succeeds.
		if (_currentRounds > 0)
		{
			--_currentRounds;
			Level.S.doRoundsChanged(_currentRounds);
		}

		return true;
	}

	public virtual void reload()
	{
		if (maxRounds > 0)
		{
            Debug.Log("reload");
			_currentRounds = maxRounds;
			Level.S.doRoundsChanged(_currentRounds);
		}
	}

    public void disableFire(bool isDisabled)
    {
        endFire(Vector3.zero);
        // Any running fire is stopped before the flag changes, so disabling cannot leave a minigun
        // stream running.
        _fireEnabled = !isDisabled;
    }

    /// <summary>
    /// beginFire and continueFire only pass left or right, chosen from the sign of the angle.
    /// </summary>
    public enum Direction
    {
        left = 0,
        leftDown,
        leftMiddle,
        leftUp,
        leftFront,
        front,
        rightFront,
        rightUp,
        rightMiddle,
        rightDown,
        right,
        none = -1
    }
}
