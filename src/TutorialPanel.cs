/*
 * Shows a singleton tutorial hint at a screen position. A left or right finger animation is chosen
 * by the sign of the position and by the mode. The hint can follow a linked transform each
 * LateUpdate and hides itself when an auto-hide countdown in game time runs out. After hiding, it
 * still reports as visible for afterHideTimeout seconds, and listeners are told when it is shown
 * and hidden, including whether the hide was automatic.
 */
using UnityEngine;
using System;
using ttCore;

class TutorialPanel : MonoBehaviour {
    public enum Mode { 
        press,
        noPress,
        minigunMode,
        view
    }

	public System.Action onPanelShown;
    public System.Action<bool> onPanelHidden;

    public static TutorialPanel S = null;   
    public GameObject bg;

	public tk2dSpriteAnimator imgFingerL;
	public tk2dSpriteAnimator imgFingerR;
	public Transform pHealthTM;

    private bool     _tutorialVisible; 

    public bool tutorialVisible {
        get {
            // Stays true during the grace period after a hide.
            return _tutorialVisible || _afterHideTime >= 0;
        }
    }

    private Transform _linkedObject;

    public void Awake() {
        S = this;
        _tutorialVisible = false;
    }

    void Start () {
        Level.S.tutorial.initPanel();
        Debug.Log("[TutorialPanel]");
        gameObject.setVisible(false);
	}

	/// <summary>
	/// When S is still null, runs Awake and Start by hand so the singleton is set up.
	/// </summary>
	public void init() {
		if (S == null) {
			Awake();
			Start();
		}
	}

    void OnDestroy() {
        S = null;
    }

    private float _autoHideTime = -1;
    public float afterHideTimeout = 2;
    private float _afterHideTime = -1;

	private Mode _mode = Mode.view;

    /// <summary>
    /// Only restarts the auto-hide countdown.
    /// </summary>
    public void updateVisible(float autoHideTime = 5) {
		_autoHideTime = autoHideTime;
	}

    public void showAndLink(Transform tm, Mode mode, float autoHideTime = 5) {
        _linkedObject = tm;
        show(_linkedObject.position.toXY(), mode, autoHideTime);
    }

    public void show(Vector2 position, Mode mode, float autoHideTime = 5) {
        gameObject.setVisible(true);

        _tutorialVisible = true;
        _autoHideTime = autoHideTime;

		// Left finger for x < 0, right finger otherwise.
		imgFingerL.setVisible(position.x < 0);
		imgFingerR.setVisible(position.x >= 0);

		_mode = mode;
		switch(mode) {
		case Mode.press:
			imgFingerL.PlayFrom("finger_1", 0);
			imgFingerR.PlayFrom("finger_1", 0);
			break;

		case Mode.noPress:
			imgFingerL.PlayFrom("finger_2", 0);
			imgFingerR.PlayFrom("finger_2", 0);
			break;

		case Mode.minigunMode:
			imgFingerL.PlayFrom("finger_3", 0);
			imgFingerR.PlayFrom("finger_3", 0);
			break;

		case Mode.view:
			imgFingerL.setVisible(false);
			imgFingerR.setVisible(false);
			break;
		}

        transform.setGlobalXY(position.x, position.y);

		if (onPanelShown != null) {
			onPanelShown();
		}
	}

	public void hide(bool autoHide = false) {
        // Hiding an already hidden panel only drops the link and fires no callback.
        if(_tutorialVisible) {
            _tutorialVisible = false;
		    imgFingerR.Stop();
		    imgFingerL.Stop();

			gameObject.setVisible(false);

            if (onPanelHidden != null) {
                onPanelHidden(autoHide);
            }

            // Starts the grace period read by tutorialVisible.
            _afterHideTime = afterHideTimeout;
        }
        _linkedObject 	= null;
	}

    void Update () {
        if(_autoHideTime >= 0) {
            _autoHideTime -= GameTime.deltaTime;
            if(_autoHideTime <= 0) {
                hide(autoHide: true);
            }
        }

        if(_afterHideTime >= 0) {
            _afterHideTime -= GameTime.deltaTime;
            if(_afterHideTime <= 0) {
                _afterHideTime = -1;
            }
        }
    }

    /// <summary>
    /// Runs after Update, so the panel tracks the linked object's latest position.
    /// </summary>
    void LateUpdate() {
        if(_linkedObject != null) {
            Vector3 gp = _linkedObject.position;

            if(_mode != Mode.view) {
                imgFingerL.setVisible(gp.x < 0);
                imgFingerR.setVisible(gp.x >= 0);
            }

            transform.setGlobalXY(gp.x, gp.y);
        }
    }
}
