/*
 * Manages one spawn point where an actor appears behind an animated window, shutter or door, and
 * drives the open and close animation that the actor waits on. A caller hands an actor GameObject
 * to spawn, which positions and initialises it and arms a delay. Update counts the delay down and
 * calls respawn on the actor when it runs out. The actor asks for openWindow and closeWindow, and
 * each ends with worldAnimFinished on the actor, either at once or when the tk2d clip completes.
 * Death comes back through onActorDead, which raises ActorDead and frees the place; disabling the
 * place kills its live actor and raises onPlaceDestroyed.
 */
using UnityEngine;
using AI;
using ttCore;

class SpawnPlace : MonoBehaviour, IAIWorld
{
	private Actor _actor;
	public SoundType openSound = SoundType.None;
	public AudioClip sOpen;
	public AudioClip sClose;
    public Spline path;
    public bool isHalfAnim = false;
    public bool sideSpawn = false;
    public bool mirrorX = false;
    public float scale = 1f;
	public tk2dSpriteAnimator windowAnimation = null;
	private tk2dSpriteAnimationClip _openAnim = null;
	private tk2dSpriteAnimationClip _closeAnim = null;
	private tk2dSpriteAnimationClip _idleAnim = null;
	public tk2dSpriteAnimator windowAnimation2 = null;
	private tk2dSpriteAnimationClip _openAnim2 = null;
	private tk2dSpriteAnimationClip _closeAnim2 = null;
	private tk2dSpriteAnimationClip _idleAnim2 = null;
	public float visibleOffsetX = 0f;
	public float visibleOffsetY = 0;
	public bool fadeSpawn = false;
	public float clipLineX = 0f;
	public bool useClipping = false;
	public bool flipClipping = false;

    public System.Action<SpawnPlace, Actor> ActorDead;
    public System.Action<SpawnPlace> onPlaceDestroyed;

    public bool autoCloseDoor = true;
    private bool _spawnEnabled = true;
    private bool _temporary = false;
	private bool _cheerModeReq = false;
	private State _state = State.closed;
	/// <summary>
	/// Pending spawn countdown in seconds: -1 means nothing is pending, while 0 or more means
	/// Update will respawn the actor once the countdown drops to 0 or below.
	/// </summary>
	private float _beforeSpawnTime = -1;

    public bool spawnPistol = true;
    public bool spawnRifle = true;
    public bool spawnMinigun = true;

    public bool isTemporary
    {
        get
        {
            return _temporary;
        }
    }

    public bool CheerModeRequired
    {
        get {
			return _cheerModeReq;
		}
		set {
			if(value == _cheerModeReq) {
				return;
			}
			if(_actor) {
				_actor.IsCheerRequired = value;
			}
			_cheerModeReq = value;
			// A pending countdown is cut to 0 so the actor respawns on the next Update, where the
			// new flag is copied onto it.
			if(_beforeSpawnTime > 0f) {
				_beforeSpawnTime = 0f;
			}
		}
	}
	public bool ActorVisible
	{
		get {
			return _actor != null && _actor.ActorVisible;
		}
	}
	public Actor CurrentActor
	{
		get {
			return _actor;
		}
	}

	public enum SoundType {
		None = 0,
		Window,
		Shutters,
		Door
	}
	
	private enum State {
		opening,
		opened,
		closing,
		closed
	}

    public virtual bool canAutoSpawn
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// True only for an active place that can auto-spawn and whose flag for the player's current
    /// weapon is set; any other weapon gives false.
    /// </summary>
    public bool isInGame
    {
        get
        {
            if (canAutoSpawn && gameObject.activeSelf)
            {
                if (spawnPistol && GameManager.S.player.currentWeapon == GameData.Weapon.pistol) {
                    return true;
                }
                if (spawnRifle && GameManager.S.player.currentWeapon == GameData.Weapon.rifle) {
                    return true;
                }
                if (spawnMinigun && GameManager.S.player.currentWeapon == GameData.Weapon.machinegun) {
                    return true;
                }
            }
            return false;
        }
    }

	protected virtual void Start()
	{
		if (!Application.isPlaying) return;

		_cheerModeReq = false;
        bool valid = true;
        // A weapon outside these three cases leaves valid true, so the place stays enabled.
        switch (GameManager.S.player.currentWeapon)
        {
            case GameData.Weapon.pistol:
                valid = spawnPistol;
                break;
            case GameData.Weapon.rifle:
                valid = spawnRifle;
                break;
            case GameData.Weapon.machinegun:
                valid = spawnMinigun;
                break;
        }
        if (!valid)
        {
            // Goes through the setter, so onPlaceDestroyed is raised here if a handler is already
            // attached.
            SpawnEnabled = false;
        }
		if(windowAnimation != null) {
			// Clips are looked up by the animator GameObject's name plus a suffix, so an object
			// named Door needs Door_open, Door_close and Door_idle; the null checks below handle a
			// missing clip.
			string goName = windowAnimation.gameObject.name;
			_openAnim = windowAnimation.GetClipByName(goName + "_open");
			_closeAnim = windowAnimation.GetClipByName(goName + "_close");
			_idleAnim = windowAnimation.GetClipByName(goName + "_idle");
			// With no idle clip the window rests on the first frame of the open clip.
			if(_idleAnim != null) {
				windowAnimation.Play(_idleAnim);
			} else if(_openAnim != null) {
				windowAnimation.GotoAndStop(_openAnim);
			}
			// Only completions on this first animator change _state, and the second animator only
			// mirrors its clips. When the open clip ends the actor is told the window is open.
			// When the close clip ends, both animators return to idle and a temporary actor is
			// switched to dead mode.
			windowAnimation.AnimationCompleted += delegate(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) {
				if(clip == _openAnim) {
					_state = State.opened;
					if(_actor != null) {
						_actor.worldAnimFinished(Actor.Anim.world_open);
					}
				} else if(clip == _closeAnim) {
					_state = State.closed;
					if(_actor != null) {
						_actor.worldAnimFinished(Actor.Anim.world_close);
					}
					if(_idleAnim != null) {
						windowAnimation.Play(_idleAnim);
					}
					if(windowAnimation2 != null && _idleAnim2 != null) {
						windowAnimation2.Play(_idleAnim2);
					}
					if(_temporary && _actor != null) {
						_actor.AIController.Mode = AIController.AIMode.dead;
					}
				}
			};
		}
		if(windowAnimation2 != null) {
			string goName = windowAnimation2.gameObject.name;
			_openAnim2 = windowAnimation2.GetClipByName(goName + "_open");
			_closeAnim2 = windowAnimation2.GetClipByName(goName + "_close");
			_idleAnim2 = windowAnimation2.GetClipByName(goName + "_idle");
			if(_idleAnim2 != null) {
				windowAnimation2.Play(_idleAnim2);
			} else if(_openAnim2 != null) {
				windowAnimation2.GotoAndStop(_openAnim2);
			}
		}

	}
    public bool SpawnEnabled
    {
        get
        {
            return _spawnEnabled;
        }
        set
        {
            if (_spawnEnabled != value)
            {
                _spawnEnabled = value;
                // Disabling the place kills a living actor assigned to it.
                if (!_spawnEnabled && _actor != null && _actor.IsAlive) {
                    _actor.kill();
                }
                if (_spawnEnabled && _beforeSpawnTime > 0f)
                {
                    _beforeSpawnTime = 0f;
                }
                if (!_spawnEnabled && onPlaceDestroyed != null)
                {
                    onPlaceDestroyed(this);
                }
            }
        }
    }

	/// <summary>
	/// Ignored while the place is disabled; otherwise it takes over the given object, which needs
	/// Actor and tk2dBaseSprite components, and defers respawn by spawnDelay seconds through
	/// Update. Fade on spawn is passed only when fadeSpawn is set and isHalfAnim is not.
	/// </summary>
	public void spawn(GameObject actor, float spawnDelay, bool temporary) {
        if (!_spawnEnabled)
        {
            return;
        }
		_temporary = temporary;
		_actor = actor.GetComponent<Actor>();
		actor.transform.position = transform.position;
		actor.transform.rotation = transform.rotation;
		actor.transform.localScale = Vector3.one;
        _actor.autostart = false;
        var sprite = _actor.GetComponent<tk2dBaseSprite>();
		sprite.scale = new Vector3(scale, scale, scale);
        _actor.init(this, visibleOffsetX, visibleOffsetY, sideSpawn, mirrorX, 
            !isHalfAnim && fadeSpawn);
		_beforeSpawnTime = spawnDelay;
		if(useClipping) {
			_actor.setClippingX(transform.position.x + clipLineX, flipClipping);
		}
	}
	
	/// <summary>
	/// ActorDead is raised before _actor is cleared so that handlers receive the dead actor;
	/// afterwards IsUsed reports false.
	/// </summary>
	public virtual void onActorDead() {
		if(_actor != null) {
			_actor.clear();
			if(ActorDead != null) {
				ActorDead(this, _actor);
			}
			_actor = null;
		}
	}

	protected virtual void Update()
	{
        // While the game is paused the countdown is frozen.
        if (GameTime.gamePaused)
            return;

		// The countdown only runs while spawning is enabled, so a disabled place keeps its pending
		// time.
		if(_beforeSpawnTime >= 0 && _spawnEnabled) {
			_beforeSpawnTime -= GameTime.deltaTime;
			if(_beforeSpawnTime <= 0f) {
				_beforeSpawnTime = -1f;
				_actor.IsCheerRequired = _cheerModeReq;
				_actor.respawn();
			}
		}

		// The clip line is recomputed from this transform every frame, so it follows the place if
		// it moves.
		if(useClipping && _actor != null) {
			_actor.setClippingX(transform.position.x + clipLineX, flipClipping);
		}

		// Without an animator no clip ever completes, so any opening or closing state is resolved
		// here through the shortcut paths of openWindow and closeWindow.
		if(windowAnimation == null) {
			if(_state == State.opening || _state == State.closing) {
				if(_state == State.opening) {
					openWindow();

				} else if(_state == State.closing) {
					closeWindow(false);
				}
			}
		}
	}

	public void openWindow() {
		// Already open, already opening or no animator: the actor is told the window is open at
		// once and no sound plays.
		if (windowAnimation == null || _state == State.opened || _state == State.opening)
		{
			_state = State.opened;
			if(_actor != null) {
				_actor.worldAnimFinished(Actor.Anim.world_open);
			}
			return ;
		}

		// An explicit clip takes precedence over the openSound preset; the None preset plays
		// nothing.
		if(sOpen != null) {
			GameManager.S.prefabs.playOneShot(sOpen);
		} else {
			switch(openSound)
			{
				case SoundType.Window:
					GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sBWndOpen); break;
				case SoundType.Shutters:
					GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sBShuttersOpen); break;
				case SoundType.Door:
					GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sBDoorOpen); break;
			}
		}

        // Without an open clip the state jumps straight to opened.
        if (windowAnimation != null && _openAnim != null && _state != State.opened)
		{
			_state = State.opening;
			windowAnimation.Play(_openAnim);
			if(windowAnimation2 != null) {
				windowAnimation2.Play(_openAnim2);
			}

		} else {
			_state = State.opened;
			if(_actor != null) {
				_actor.worldAnimFinished(Actor.Anim.world_open);
			}
		}
	}
	
	public void closeWindow(bool autoclose) {
		// This already-closed shortcut runs before the autoclose check, so it notifies the actor
		// even for automatic closes.
		if (windowAnimation == null || _state == State.closed || _state == State.closing)
		{
			_state = State.closed;
			if(_actor != null) {
				_actor.worldAnimFinished(Actor.Anim.world_close);
			}
			if(_temporary && _actor != null) {
				_actor.AIController.Mode = AIController.AIMode.dead;
			}
			return ;
		}

		// An automatic close is ignored when autoCloseDoor is off; calls with autoclose false
		// still close.
		if(!autoCloseDoor && autoclose)
			return;

		if(sClose != null) {
			GameManager.S.prefabs.playOneShot(sClose);
		} else {
			// The close sound is picked by the same openSound preset.
			switch (openSound) {
			case SoundType.Window:
				GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sBWndClose);
				break;
			case SoundType.Shutters:
				GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sBShuttersClose);
				break;
			case SoundType.Door:
				GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sBDoorClose);
				break;
			}
		}

		if (windowAnimation != null && _closeAnim != null && _state != State.closed) 
		{
			_state = State.closing;

			windowAnimation.Play(_closeAnim);
			if(windowAnimation2 != null) {
				windowAnimation2.Play(_closeAnim2);
			}
        } else {
			// With no close clip the close finishes at once and both animators are reset to idle,
			// or to the first open frame when there is no idle clip.
			_state = State.closed;
			if(_actor != null) {
				_actor.worldAnimFinished(Actor.Anim.world_close);
			}
			if(windowAnimation != null) {
				if(_idleAnim != null) {
					windowAnimation.Play(_idleAnim);
				} else if(_openAnim != null) {
					windowAnimation.GotoAndStop(_openAnim);
				}
			}
			if(windowAnimation2 != null) {
				if(_idleAnim2 != null) {
					windowAnimation2.Play(_idleAnim2);
				} else if(_openAnim2 != null) {
					windowAnimation2.GotoAndStop(_openAnim2);
				}
			}
			// A temporary actor is put into dead mode once its window has closed.
			if(_temporary  && _actor != null) {
				_actor.AIController.Mode = AIController.AIMode.dead;
			}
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

    public bool isSignalReady()
    {
        // Signals are ready only while the level is in its play state.
        return Level.S.LevelState == Level.State.play;
    }

    public void applyFade(float k)
    {

    }

    public void sendEvent(string e)
    {

    }

    #endregion
}
