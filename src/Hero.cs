using Core;
using UnityEngine;

/// <summary>
/// The hero of the three hero prefabs (playerPistol, playerShotgun, playerMinigun): plays clips
/// named as the Actor.Anim states (seatIdle, seatHit while sitting), fires through GameInput, and
/// sits behind the cover, where bandit shots hit the cover instead of him.
/// </summary>
class Hero : PlayerHero
{
	public tk2dSprite hat;
	/// <summary>
	/// Muzzle point of the fire effects.
	/// </summary>
	public Transform firePosition;
	/// <summary>
	/// Shots per second of a held minigunFire burst.
	/// </summary>
	public float fireRate = 10f;

	tk2dSpriteAnimator _animator;
	Actor.Anim _state = Actor.Anim.idle;
	bool _sitting, _firing, _laughing;
	float _fireTimer;

	protected override tk2dSprite HatView { get { return hat; } }

	protected override void _onStart()
	{
		_animator = GetComponentInChildren<tk2dSpriteAnimator>();
		// A finished one-shot clip returns to the burst or the rest pose; death stays.
		_animator.AnimationCompleted += (a, c) => {
			if (_state != Actor.Anim.death)
				State = _firing ? Actor.Anim.fire : Actor.Anim.idle;
		};
		_animator.AnimationEventTriggered += (a, c, frame) => {
			string e = c.frames[frame].eventInfo;
			if (e == "laughBegin" || e == "laughEnd")
				_laughing = e == "laughBegin";
			_onAnimationEvent(e);
		};
		State = _state;
	}

	public override bool canHit()
	{
		return !_sitting;
	}

	protected override void _onUpdate(float dt)
	{
		// A burst whose release never reached the hero (input closed meanwhile) ends once no shot
		// has been asked for a while.
		if (_firing && (_fireTimer -= dt) < -0.25f)
			_onEndFire();
	}

	protected override void _onFire(float angleDeg, Vector3 targetPos, Direction side)
	{
		if (minigunFire)
			_onContFire(angleDeg, targetPos, side);
		else
			_shoot(angleDeg, targetPos, side);
	}

	protected override void _onContFire(float angleDeg, Vector3 targetPos, Direction side)
	{
		if (!_firing)
		{
			_firing = true;
			_fireTimer = 0;
		}
		if (_fireTimer > 0)
			return;
		_fireTimer += 1f / fireRate;
		_shoot(angleDeg, targetPos, side);
	}

	protected override void _onEndFire()
	{
		if (!_firing)
			return;
		_firing = false;
		if (_state == Actor.Anim.fire)
			State = Actor.Anim.idle;
	}

	/// <summary>
	/// angleDeg: 0 = straight up, positive = to the left, as a z rotation turns the up axis.
	/// </summary>
	void _shoot(float angleDeg, Vector3 targetPos, Direction side)
	{
		if (!_tryShoot())
			return;
		// A shot stands the hero up; he faces the side he shoots to (the art faces right).
		_sitting = false;
		Vector3 s = transform.localScale;
		s.x = Mathf.Abs(s.x) * (side == Direction.left ? -1 : 1);
		transform.localScale = s;
		if (!_firing || _state != Actor.Anim.fire)
			State = Actor.Anim.fire;
		playShootSound();

		PrefabRoot p = GameManager.S.prefabs;
		bool sideways = Mathf.Abs(angleDeg) > 60;
		GameObject flash = minigunFire ? (sideways ? p.playerMgSideFx : p.playerMgFx) : (sideways ? p.playerFireSideFx : p.playerFireFx);
		GameObject sleeve = minigunFire ? p.playerMgSleeve
			: GameManager.S.player.currentWeapon == GameData.Weapon.rifle ? p.playerRifleSleeve : null;
		Vector3 pos = firePosition.position;
		GameManager.S.sfxManager.spawnInstant(pos, Quaternion.Euler(0, 0, angleDeg), flash, Vector3.one);
		if (sleeve != null)
			GameManager.S.sfxManager.spawnInstant(pos, Quaternion.identity, sleeve, Vector3.one);

		GameInput.S.doHitTest(targetPos, false);
	}

	public override void sitDown()
	{
		if (_sitting || !CanSitDown || !IsAlive)
			return;
		_firing = false;
		_sitting = true;
		base.sitDown();
		State = Actor.Anim.idle;
	}

	public override void standUp()
	{
		if (!_sitting)
			return;
		_sitting = false;
		State = Actor.Anim.idle;
	}

	/// <summary>
	/// The minigun, and any gun once the cover is gone (no sitting down to reload), reloads by itself.
	/// </summary>
	protected override bool _tryAutoReload()
	{
		if (!IsAlive || (CanSitDown && !minigunFire))
			return false;
		reload();
		GameManager.S.prefabs.playOneShot(sSitDown);
		return true;
	}

	protected override Actor.Anim State
	{
		get { return _state; }
		set
		{
			if (!IsAlive && value != Actor.Anim.death)
				return;
			// An interrupted clip still ends the laugh mode that it began.
			if (_laughing)
			{
				_laughing = false;
				_onAnimationEvent("laughEnd");
			}
			_state = value;
			if (_animator == null)
				return;
			Actor.Anim clip = !_sitting ? value
				: value == Actor.Anim.idle ? Actor.Anim.seatIdle
				: value == Actor.Anim.hit ? Actor.Anim.seatHit : value;
			_animator.PlayFrom(_animator.GetClipByName(clip.ToString()), 0);
		}
	}
}
