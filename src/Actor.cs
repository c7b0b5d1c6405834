/*
 * Drives a sprite-animated enemy character. It maps each Anim value to a tk2d clip, plays it, and
 * reports finished states to an attached AIController, either from the animator's completion
 * callback or from a per-clip timer in Update. init binds the actor to a world and records its
 * base position and offsets. respawn resets health, position and alpha and restarts the
 * controller, retrying every frame through _wantSpawn until init has run and a controller exists.
 * Jump calls drive an envelope that Update uses to slide the actor toward its offset spot,
 * optionally fading it in; hits spend hit points, and death scores and notifies listeners.
 */
using UnityEngine;
using System;

using AI;
using ttCore;
using Core;

abstract class Actor : MonoBehaviour, AI.IAIActor, IUserIntractive, ISoundCharacter, IPoolObject
{
	// hands should be added via inspector; eventInfo = fire, handsOn or handsOff, 
	public enum Anim
	{
		idle,
		idle2,
		fire,
		fire2,
		fire3,
		fire4,
		fire5,
		cheer,
		hit,
		wound,
		hit_rifle,
		laugh,
		appear,
		hide,
		jumpUp,
		jumpFly,
		jumpDown,
		jump,
		death,
		kaka,
		pants,
		fireSide,
		bodyDirection,
		bodyDirectionFire,
		legsDirection,
		seatHit,
		seatIdle,
		legsIdle,
		open,
		open_pistol,
		open_rifle,
		dance1,
		dance2,
		dance3,
		dance4,
		dance5,
		dance6,
		dance7,
		dance8,
		dance9,
		walk, run, drop, action,
		
		world_open, world_close,
		
		__COUNT,
		EMPTY,
	}

	/// <summary>
	/// Subclasses return one entry per clip; the clip is looked up by prefix plus enum name, so a
	/// prefix "b_" with fire asks for "b_fire". A length above zero makes play start a timer that
	/// reports the state finished after that many seconds.
	/// </summary>
	protected class AnimData
	{
		public Anim name;
		public string prefix = string.Empty;
		public float length;

		public bool optional;
	}

	class AnimInfo
	{
		public tk2dSpriteAnimationClip clip;
		public AnimData data;
	}

	private AIController _controller;
	private tk2dSpriteAnimator _animator;
	private MeshRenderer _renderer;
	private Collider _collider;
	private tk2dBaseSprite _sprite;
	private tk2dClippedSprite _clippedSprite;

	/// <summary>
	/// -1 means not counting; respawn sets it to 0, Update adds game time while it is non-negative,
	/// and onActorDead reads it for scoring and resets it.
	/// </summary>
	private float _aliveTime = -1;

	/// <summary>
	/// Indexed by (int)Anim; slots with no AnimData stay null.
	/// </summary>
	AnimInfo[] _clips = new AnimInfo[(int)Anim.__COUNT];
	Anim _state = Anim.idle;

	public System.Action<string> OnAnimationEvent;
	public System.Action<Anim> OnAnimationStart;
	public System.Action<Actor> OnActorDead;

	public Transform tutorialRootTM;

	public bool autostart = true;
	public bool directionToRight = true;
	public bool hitByPistol = true;
	float _visibleOffsetX, _visibleOffsetY, _baseX, _baseY;
	bool _sideSpawn, _mirrorX, _fadeSpawn;

	AI.IAIWorld _world;
	bool _isInitialized;
	bool _wantSpawn;

	public float walkSpeed;
	public float runSpeed;

	public int maxHitPoints = 1;
	public int curHitPoints = 1;

	public Transform firePosition;
	public Transform firePosition2;
	public ActorHand hand1, hand2;

	public Transform tutorialRoot { get { return tutorialRootTM == null ? transform : tutorialRootTM; } }

	/// <summary>
	/// Values of zero or below mean no timer is running.
	/// </summary>
	float _animTimer = -1;
	/// <summary>
	/// 0 keeps the actor at its base position, 1 puts it at base plus the visible offset.
	/// </summary>
	ttCore.EnvelopeF _moveK = new ttCore.EnvelopeF();

	/** FLIP/MIRRORING */
	public bool MirrorX	{ 
		get { return _mirrorX; }
		set {
			_mirrorX = value;

			var s = _sprite.scale;
			if(_mirrorX)
				s.x = -Mathf.Abs(s.x);
			else
				s.x = Mathf.Abs(s.x);
			_sprite.scale = s;

			if(hand1 != null)
				hand1.MirrorX = _mirrorX;
			if(hand2 != null)
				hand2.MirrorX = _mirrorX;

			// Facing sign used by Velocity: a right-facing actor gives 1, or -1 once mirrored; a
			// left-facing one is the reverse.
			_dir = directionToRight ? 1 : -1;
			_dir = _mirrorX ? -_dir : _dir;
		}
	}
	public bool autoMirrorX;
	public tk2dSpriteAnimator Animator { get { return _animator; } }

	/** USED HANDS */
	public bool multiHit;
	bool _wasHit;
	public bool initHandsVisible; 
	public bool HandsVisible {
		get { return initHandsVisible; }
		set {
			initHandsVisible = value;
			if(hand1)
				hand1.Visible = value;
			if(hand2)
				hand2.Visible = value;
		}
	}

	/** ANIM PLAYING */
	public Anim State {
		get { return _state; }
		set { play(value); }
	}
	public bool IsAlive { get { return _controller == null ? true : _controller.IsAlive; } }
	public bool IsDead { get { return _controller == null ? false : _controller.IsDead; } }

	/// <summary>
	/// Showing the actor restores the hands to initHandsVisible, so hiding it does not lose their
	/// configured visibility.
	/// </summary>
	public virtual bool ActorVisible {
		get { return _renderer.enabled; }
		set {
			_renderer.enabled = value;
			if(_collider != null)
				_collider.enabled = value;
			if(hand1 != null)
				hand1.Visible = value ? initHandsVisible : false;
			if(hand2 != null)
				hand2.Visible = value ? initHandsVisible : false;
		}
	}

	float _baseScale;
	public int scoreCount;
	
	/// <summary>
	/// Hits on a hidden actor are dropped, and pistol hits are dropped when hitByPistol is off.
	/// </summary>
	public virtual void onHitTest(Vector3 point, GameData.Weapon weapon, GameObject obj)
	{
		if(!hitByPistol && weapon == GameData.Weapon.pistol)
			return;
		
		if(ActorVisible)
			doHit(point, weapon);
	}

	public void doHit(Vector3 point, GameData.Weapon weapon)
	{
		// Without multiHit, a hit is ignored once hit points are spent, or, for an actor with
		// maxHitPoints 0, after its first hit.
		if(!multiHit)
		if(
			(maxHitPoints > 0 && curHitPoints == 0)
		||	(maxHitPoints == 0 && _wasHit)
		)
			return;

		// The hit effect and decrement only happen while points remain, so this never takes
		// curHitPoints below zero.
		if(curHitPoints > 0)
		{
			GameManager.S.sfxManager.spawnInstant(
				point,
				Quaternion.identity, 
				GameManager.S.prefabs.playerHitFx,
				Vector3.one, 
				Particles.SfxManager.SpawnPosition.sfxLayer);
			curHitPoints--;
		}

		_wasHit = true;
		_onHit(weapon);
	}

	/// <summary>
	/// Marking the actor as hit lets onActorDead award the score even without a shot landing.
	/// </summary>
	public void kill()
	{
		_wasHit = true;
		AIMode = AIController.AIMode.death;
	}

	public AIController.AIMode AIMode {
		get { return _controller == null ? AIController.AIMode.normal : _controller.Mode; }
		set { 
			if(_controller != null)
				_controller.Mode = value; 
		}
	}
	
	public void onBeforeLock()
	{
		autostart = false;
		_sIdleTimer = -1;
		ActorVisible = false;
	}

	/// <summary>
	/// Unlike onBeforeLock, this also stops the looped sound and the controller.
	/// </summary>
	public void onBeforeUnlock()
	{
		autostart = false;
		_sIdleTimer = -1;
		this.stopLoopedSound2D();
		if(_controller != null)
			_controller.forceStop();
		ActorVisible = false;
	}

	public float Velocity {
		get { 
			// Every state except walk uses runSpeed; with walkSpeed 2 and a facing sign of -1 the
			// result is -2.
			return (State == Actor.Anim.walk ? walkSpeed : runSpeed) * _dir;
		}
	}
	
	public AIController AIController {
		get { return _controller; }
	}

	public Transform Transform {
		get { return transform; }
	}
	
	int _dir = 1;
	
	public void onActorDead()
	{
		// Quick kills pay more. Each BANDIT_SCORE_TIME entry is an upper bound in seconds, and the
		// first one the alive time falls under picks its multiplier from BANDIT_SCORE_MULT. A
		// negative entry matches any time. With scoreCount 100, a matching multiplier of 2 and a
		// level scoreMultiply of 1.5, the award is floor(300) = 300. If no entry matches, the base
		// count is used. Only an actor that was shot scores.
		if(_aliveTime >= 0 && _wasHit)
		{
			float timedScore = scoreCount;
			for(int i = 0; i < GameConstants.BANDIT_SCORE_TIME.Length; i++)
			{
				float t = GameConstants.BANDIT_SCORE_TIME[i];
				if(t < 0 || _aliveTime <= t)
				{
					timedScore *= GameConstants.BANDIT_SCORE_MULT[i];
					break;
				}
			}

			int score = Mathf.FloorToInt(Level.S.Data.scoreMultiply * timedScore);
			Level.S.addScores(score);
		}

		_aliveTime = -1;

		_onActorDead();
		this.stopLoopedSound2D();
		
		if(OnActorDead != null)
			OnActorDead(this);
	}

	protected virtual void _onActorDead()
	{
		
	}
	
	protected virtual void _onHit(GameData.Weapon weapon)
	{
		// Death only comes when points run out on an actor with a limit and without multiHit;
		// otherwise a wound mode is attempted if hit animation is enabled.
		if(curHitPoints <= 0 && maxHitPoints > 0 && !multiHit)
			kill();
		else {
			if(EnableHitAnimation)
				_controller.trySetMode(AIController.AIMode.wound);
		}
	}

	public float Scale {
		get { return _sprite.scale.y; }
		// Scale is uniform but keeps the mirror sign on x: value 2 while mirrored gives (-2, 2,
		// 2).
		set { _sprite.scale = new Vector3(value * (_mirrorX ? -1 : 1), value, value); }
	}

	public float AlphaK {
		get { return _sprite.color.a; }
		set { _sprite.color = _sprite.color.setA(value); }
	}

	public bool IsCheerRequired { get; set; }

	public virtual bool EnableHitAnimation { get; set; }
	
	protected abstract AnimData[] _getAnimData();
	protected abstract Anim _getIdleName();
		
    public virtual void Awake()
    {
		// In edit mode nothing is cached or subscribed.
		if(!Application.isPlaying)
			return;
		
		_state = _getIdleName();

		// COMPONENT CACHING
		_animator = GetComponent<tk2dSpriteAnimator>();
		_controller = GetComponent<AIController>();
		_renderer = GetComponent<MeshRenderer>();
		_collider = GetComponent<Collider>();
		_sprite = GetComponent<tk2dBaseSprite>();
		_clippedSprite = GetComponent<tk2dClippedSprite>();

		foreach(var d in _getAnimData())
		{
			// An AnimData with name fire and an empty prefix maps to the clip named "fire".
			_clips[(int)d.name] = new AnimInfo() { clip = _animator.GetClipByName(d.prefix + d.name.ToString()), data = d };
		}

		// ANIM: ANIM PLAYING END
		_animator.AnimationCompleted += delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip c) {
			// The current _state is reported, not the clip that just completed.
			if(_controller != null)
				_controller.stateFinished(_state);
		};

		// ANIM: FIRE, FX AND HANDS
		_animator.AnimationEventTriggered += (a, c, frame) => {
			// "fire" notifies the controller and spawns a muzzle effect at each fire position,
			// scaled by the current Scale, only while a Level exists; handsOn and handsOff toggle
			// the hands; any other event string goes to OnAnimationEvent.
			string eventInfo = c.frames[frame].eventInfo;
			if(eventInfo == "fire") // shoot event ?
			{
				if(Level.S != null)
				{
					var scale = Scale;
				
					if(_controller != null)
						_controller.onShoot();
					if(firePosition != null)
						GameManager.S.sfxManager.spawnInstant(firePosition, GameManager.S.prefabs.banditFireFx, new Vector3(scale, scale, scale), 
							Particles.SfxManager.SpawnPosition.sfxLayer);
					if(firePosition2 != null)
						GameManager.S.sfxManager.spawnInstant(firePosition2, GameManager.S.prefabs.banditFireFx, new Vector3(scale, scale, scale), 
							Particles.SfxManager.SpawnPosition.sfxLayer);
				}
			}
			else if(eventInfo == "handsOn") // hands shown / hidden
			{
				if(hand1 != null)
					hand1.Visible = true;
				if(hand2 != null)
					hand2.Visible = true;
			}
			else if(eventInfo == "handsOff")
			{
				if(hand1 != null)
					hand1.Visible = false;
				if(hand2 != null)
					hand2.Visible = false;
			}
			else if(OnAnimationEvent != null)
			{
				OnAnimationEvent(eventInfo);
			}
		};

		// ANIM: SOUND-PLAY AFTER DEATH;
		if(_controller != null)
			_controller.OnModeChanged += (mode) => {
				if(mode == AIController.AIMode.death)
				{
					// Death sound falls back to the window death sound for half spawns, otherwise
					// the normal death sound.
					if(sDeath != null)
						GameManager.S.prefabs.playOneShot(sDeath);
					else
					{
						if(AIController.IsHalfSpawn)
							GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sWindowDeath);
						else
							GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sNormalDeath);
					}
				}
				else if(mode == AIController.AIMode.wound)
				{
					if(sWound != null)
						GameManager.S.prefabs.playOneShot(sWound);
					else
						GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sBanditWound);
				}
			};
    }

	public virtual void Start()
	{
		if(hand1 != null)
		{
			hand1.Visible = initHandsVisible;
			hand1.sound = this;
		}
		if(hand2 != null)
		{
			hand2.Visible = initHandsVisible;
			hand2.sound = this;
		}
		
		// Without a prior init, the idle clip is forced so the animator starts on it.
		if(!_isInitialized)
		{
			play(_getIdleName(), true);
			if(_world != null && _controller != null)
				_controller.bind(this, _world);
		}
	}

	/// <summary>
	/// The current local position becomes the base that jumps and respawn return to, so call this
	/// while the actor sits at its base spot. Hands copy the mirror flag and the unsigned scale for
	/// their shots.
	/// </summary>
	public void init(AI.IAIWorld world, float visibleOffsetX, float visibleOffsetY, bool sideSpawn, bool mirrorX, bool fadeSpawn = false)
	{
		_world = world;

	    _baseX = transform.localPosition.x;
	    _baseY = transform.localPosition.y;

		_visibleOffsetX = visibleOffsetX;
	    _visibleOffsetY = visibleOffsetY;

		_sideSpawn = sideSpawn;
		_fadeSpawn = fadeSpawn;
	
		MirrorX = mirrorX;
		_baseScale = Scale;
		
		if(_controller != null)
			_controller.bind(this, _world);

		if(hand1 != null)
		{
			hand1.mirrorHand = MirrorX;
			hand1.shootScale = Mathf.Abs(Scale);
		}
		if(hand2 != null)
		{
			hand2.mirrorHand = MirrorX;
			hand2.shootScale = Mathf.Abs(Scale);
		}

		_isInitialized = true;
	}

	/// <summary>
	/// After clear, respawn only sets _wantSpawn and Update keeps retrying until init runs again.
	/// </summary>
	public void clear()
	{
		if(_controller != null)
			_controller.bind(this, null);
		
		_world = null;

		_visibleOffsetX = 0;
		_visibleOffsetY = 0;

		ActorVisible = false;
		_isInitialized = false;

		resetClipping();
	}

	public void respawn()
	{
		autostart = false;

		if(_controller != null && _isInitialized)
		{
			_wantSpawn = false;

			_state = _getIdleName();
			_wasHit = false;

			// The envelope is zeroed so the actor starts at its base position, not mid-jump.
			_moveK.Set(0, 0);
			transform.setXY(_baseX, _baseY);
			_animTimer = 0;

			AlphaK = 1;
			curHitPoints = maxHitPoints;

			resetClipping();
			play(_state, true);

			_controller.restart();

			if(_fadeSpawn)
			{
				// A fade spawn starts transparent; Update raises alpha with the jump envelope.
				_sprite.color = _sprite.color.setA(0);
			}

			_aliveTime = 0;
		}
		else
		{
			_wantSpawn = true;
		}
	}

	public virtual void Update()
    {
		if(GameTime.gamePaused)
			return;

		float deltaTime = GameTime.deltaTime;

		if(_aliveTime >= 0)
			_aliveTime += deltaTime;

		if(autostart)
		{
			autostart = false;
			// Self-initialises from an IAIWorld found on this object, with zero offsets and the
			// inspector mirror flag.
			init(gameObject.GetComponentI<IAIWorld>(), 0, 0, false, autoMirrorX, false);
			respawn();
		}

		// spawn-wait
		if(_wantSpawn)
		{
			respawn();
		}

		// IsAlive is true when there is no controller, so the controller is only read when one
		// exists.
		if(IsAlive || _controller.Mode == AIController.AIMode.death)
		{
			if(_moveK.IsFading())
			{
				_moveK.TimePass(deltaTime);
				float k = _moveK.Get();

				// SmoothStep eases between base and offset: base 0, offset 2 and k 0.5 give 1.
				float newX = Mathf.SmoothStep(_baseX, _baseX + _visibleOffsetX, k);
				float newY = Mathf.SmoothStep(_baseY, _baseY + _visibleOffsetY, k);

				transform.setXY(newX, newY);
				if(_fadeSpawn)
				{
					_sprite.color = _sprite.color.setA(k);
					// Scale never drops below three quarters of the base: k 0.3 gives 0.75 times
					// _baseScale.
					Scale = _baseScale * Mathf.Max(0.75f, k);
				}
			}
		}

		// Armed by play from a clip length or timeLimit; when it runs out the state is reported
		// finished and the _onTimeEnd hook runs.
		if(_animTimer > 0)
		{
			_animTimer -= GameTime.deltaTime;
			if(_animTimer <= 0)
			{
				_animTimer = -1;

				if(_controller != null)
					_controller.stateFinished(_state);

				_onTimeEnd();
			}
		}

		// Idle sounds repeat at random intervals while alive; playing idle arms the timer, and -1
		// keeps it off.
		if(IsAlive)
		if(_sIdleTimer > 0 && sIdle != null)
		{
			_sIdleTimer -= GameTime.deltaTime;
			if(_sIdleTimer <= 0)
			{
				_sIdleTimer = sIdlePeriod.randomRange();
				GameManager.S.prefabs.playOneShot(sIdle);
			}
		}
    }

	protected virtual void _onTimeEnd()
	{ }

    /// <summary>
    /// Only plays a sound; the movement itself comes from jumpFly.
    /// </summary>
    public void jumpUp(bool isAppear)
    {
		if(isAppear) {
			GameManager.S.prefabs.playOneShot(sAppear != null ? sAppear : GameManager.S.prefabs.sJumpAppear);
		}
		else {
			GameManager.S.prefabs.playOneShot(sHide != null ? sHide : GameManager.S.prefabs.sJumpHide);
		}
    }

    public void jumpFly(bool isAppear)
    {
		// Duration is offset length over jump speed: an offset of (3, 4) has length 5, which at a
		// speed of 10 takes 0.5 seconds. Fade spawns last at least the fade time.
		float offsetLength = new Vector2(_visibleOffsetX, _visibleOffsetY).magnitude;
		
		float time = offsetLength / GameConstants.BANDIT_JUMP_SPEED;
		if(_fadeSpawn)
			time = Mathf.Max(time, GameConstants.BANDIT_FADE_TIME);
		
		_moveK.SetWithTime(isAppear ? 1 : 0, time);
	}

    public void jumpStop()
    {
		_moveK.FinishNow();
	}

	public bool isJumping()
	{
		return _moveK.IsFading();
	}

	public virtual void setClippingX(float globalX, bool flipClipping = false)
	{
		clipSpriteTo(_clippedSprite, transform.position.x, globalX, flipClipping);
	}

	public void resetClipping()
	{
		if(_clippedSprite != null)
		{
			// Only the left edge is reset; the rest of the clip rect is kept.
			var rc = _clippedSprite.ClipRect; 
			rc.x = 0;
			_clippedSprite.ClipRect = rc;
		}
	}

	public void clipSpriteTo(tk2dClippedSprite sprite, float spriteGlobalX, float clipGlobalX, bool flipClipping = false)
	{
		if(sprite == null)
			return;
		
		var rc = sprite.ClipRect;
		var bounds = sprite.GetBounds();
		
		float clip = bounds.max.x - (clipGlobalX - spriteGlobalX);
		
		if(_mirrorX)
			clip = bounds.size.x - clip;
		
		if(flipClipping)
		{
			rc.x = 1 - clip / bounds.size.x;
			rc.x = Mathf.Max(0, rc.x);
		}
		else
		{
			if(clip > 0)
				rc.x = -(clip / bounds.size.x);
			else
				rc.x = 0;
		}
		
		sprite.ClipRect = rc;
	}

	virtual protected void _onPlay(Anim name)
	{ }

	/// <summary>
	/// Replaying the current state is ignored unless forced. A frame of 0 or more freezes the clip
	/// on that frame instead of playing it.
	/// </summary>
	public void play(Anim name, bool force = false, int frame = -1, float timeLimit = -1)
	{
		if(_state == name && !force)
			return;
		
		_state = name;
		AnimInfo c = null;
		// A side-spawned actor fires with fireSide when that clip exists, else with the normal
		// fire clip.
		if(_sideSpawn && name == Anim.fire)
		{
			c = _clips[(int)Anim.fireSide];
			if(c == null || c.clip == null)
				c = _clips[(int)name];
		}
		else
		{
			c = _clips[(int)name];
		}

		if(frame >= 0)
			_animator.GotoAndStop(c.clip, frame, true);
		else
			_animator.PlayFrom(c.clip, 0);

		// Each play cancels the previous timer; timeLimit overrides the clip length.
		_animTimer = -1;
		if(c.data.length > 0)
			_animTimer = c.data.length;

		if(timeLimit > 0)
			_animTimer = timeLimit;

		// Hands hide on every play; a handsOn event in the new clip shows them again.
		HandsVisible = false;
		_onPlay(_state);

		if(OnAnimationStart != null)
			OnAnimationStart(_state);

		if(_state == Anim.action)
		{
			if(sAction != null)
				GameManager.S.prefabs.playOneShot(sAction);
		}
		else if(_state == Anim.appear)
		{
			GameManager.S.prefabs.playOneShot(sAppear != null ? sAppear : GameManager.S.prefabs.sWindowAppear);
		}
		else if(_state == Anim.hide)
		{
			GameManager.S.prefabs.playOneShot(sHide != null ? sHide : GameManager.S.prefabs.sWindowHide);
		}
		else if(_state == Anim.idle)
		{
			_sIdleTimer = sIdlePeriod.randomRange();
		}

		// Looped movement sound runs only in run and walk and is stopped for any other state.
		if(_state == Anim.run) this.playLoopedSound2D(slRun, true);
		else if(_state == Anim.walk) this.playLoopedSound2D(slWalk, true);
		else this.stopLoopedSound2D();
	}

	/// <summary>
	/// Lets animations played outside this actor report completion to the controller.
	/// </summary>
	public void worldAnimFinished(Anim name)
	{
		if(_controller != null)
			_controller.stateFinished(name);
	}

	public bool AiFlag { get; set; }

	// SOUNDS

	public AudioClip[] sShoot;

	// named params
	public AudioClip sAppear, sHide, sAction;
	public AudioClip sDeath, sWound;
	public AudioClip slWalk, slRun;
	
	public AudioClip sIdle;
	/// <summary>
	/// Minimum and maximum seconds between idle sounds, drawn with randomRange.
	/// </summary>
	public Vector2 sIdlePeriod = new Vector2(3, 8);
	float _sIdleTimer = -1;

	public void playShootSound()
	{
		GameManager.S.prefabs.playOneShot(sShoot);
	}

	public void setBigLaughNext(bool v)
	{
		AIController.isBigLaughNext = v;
	}
}
