/*
 * Turns a tk2d UI item into an animated button whose click is delayed. A press plays a sound, then
 * flips a toggle, breaks an attached Destructable in rifle UI mode, or replays the button
 * animation. The click itself goes out through doClick, either when the animation completes or,
 * after the Destructable is destroyed, when _destroyTimer runs out in Update. doClick calls
 * OnClick if it is set, otherwise it sends the item's click message.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(tk2dUIItem))]
class MenuButton : MonoBehaviour {
    public System.Action<MenuButton> OnClick;

    private MeshRenderer 		_textView;
    private tk2dSpriteAnimator 	_animator;
    private tk2dUIItem 			_uiItem;
    /// <summary>
    /// Starts on; Start applies it through ToggleON once the clip names are known.
    /// </summary>
    private bool				_toggleIsON = true;
    public bool ToggleON {
        get { return _toggleIsON; }
		set {
			_toggleIsON = value; 
			if (_animator != null) {
				_animator.GotoAndStop(_toggleIsON ? _toggleAnimOFF : _toggleAnimON, 0, false);
			}
		}
    }
    public	bool 		toggleButton;
    private	string		_toggleAnimON;
    private	string		_toggleAnimOFF;

    public AudioClip clickSound;

    /// <summary>
    /// Negative means idle; it is set to the hide delay when the Destructable is destroyed.
    /// </summary>
    private float _destroyTimer = -1;
    
    private void Awake() {
        _destructable = GetComponent<Destructable>();
        if (_destructable != null) {
            _destructable.hitByPistol 	= true;
            _destructable.autodisable 	= false;
            _destructable.OnDestroy += delegate (Destructable d) {
                this.setVisible(false);
                _destroyTimer = Core.GameConstants.UI_WINDOW_HIDE_DELAY;
                return true;
            };
        }
    }

    void Start () {
        _animator       = GetComponent<tk2dSpriteAnimator>();
        _uiItem			= GetComponent<tk2dUIItem>();

        _animator.dontPause = true;

		if (toggleButton) {
			// The on clip name is the default clip name with "_off" replaced, so "sound_off"
			// becomes "sound_on".
			_toggleAnimOFF 	= _animator.DefaultClip.name;
			_toggleAnimON 	= _toggleAnimOFF.Replace("_off", "_on");
			ToggleON 		= _toggleIsON;
		}

		var t = transform.FindChild("text");
		if(t != null) {
			_textView 		= t.gameObject.GetComponent<MeshRenderer>();
		}

		// The click message is sent later from doClick, not on press.
		_uiItem.manualSendClickMessage = true;
		_uiItem.OnClick += delegate() {

            if(clickSound != null) {
                GameManager.S.prefabs.playOneShot(clickSound, true);
            } else
            if (GameManager.S.uiFxWeapon == GameData.Weapon.rifle) {
                GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sUIClickRifle, true);
            } else {
                GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sUIClickPistol, true);
            }

			if (toggleButton) {
				_toggleIsON = !_toggleIsON;
				_animator.Play(_toggleIsON ? _toggleAnimON : _toggleAnimOFF);
			} else {
				if (GameManager.S.uiFxWeapon == GameData.Weapon.rifle && _destructable != null) {
					_destructable.kill();
				} else {
					_animator.PlayFrom(0);
				}
			}
		};

		// Any finished clip, a toggle's included, ends in a click.
		_animator.AnimationCompleted += delegate (tk2dSpriteAnimator a, tk2dSpriteAnimationClip c) {
			doClick();
		};

		// Frame events named "show" and "hide" switch the child "text" renderer, if one was found.
		_animator.AnimationEventTriggered += delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip c, int frame) {

            string data = c.frames[frame].eventInfo;

            if (data == "show") {
                if(_textView != null) {
                    _textView.enabled = true;
                }
            } else
            if (data == "hide"){ 
                if(_textView != null) {
                    _textView.enabled = false;
                }
            } 

		};
    }

    public void doClick() {
        if (OnClick != null) {
            OnClick.Invoke(this);
        } else {
            _uiItem.sendClickMessage();
        }
    }

	void Update() {
        if(!Application.isPlaying)
            return;

        if(_destroyTimer >= 0) {

            _destroyTimer -= Time.deltaTime;
            if (_destroyTimer <= 0) {
                doClick();
            }
        }
    }

    private Destructable _destructable;
}
