/*
 * An animated object that plays its action clip when hit by its configured weapon, or by any
 * weapon when set to all, and returns to idle after every other clip. A drop event in the action
 * clip makes the linked candles fall once. On level 4 it ignores hits until the crocodile tutorial
 * stage is complete or its joke is activated. Activation also points the player at it.
 */
using UnityEngine;
using Core;
using GameData;

class Loc3Crock : MonoBehaviour, IUserIntractive
{
    public Loc3Candles candles;

    tk2dSpriteAnimator _animator;
    string _prefix;

	public Weapon weapon;
    public AudioClip sHit;

    public Transform tutorialTarget;
    private bool _isEnabled = true;

    void Start()
    {
        if (!Application.isPlaying)
            return;

        // When the configured weapon does not match the player's and is not all, the component
        // disables itself and skips all setup.
        if (GameManager.S.player.currentWeapon != weapon && weapon != Weapon.all)
        {
            enabled = false;
            return;
        }

        _animator = GetComponent<tk2dSpriteAnimator>();

        string name = _animator.DefaultClip.name;
        // The prefix is everything up to and including the first underscore of the default clip
        // name, e.g. crock_idle gives crock_; with no underscore IndexOf returns -1 and the prefix
        // is empty.
        int u = name.IndexOf('_');

        _prefix = name.Substring(0, u + 1);
        _animator.AnimationCompleted += (a, c) =>
            {
                if (c.name != _prefix + "idle")
                    _animator.Play(_prefix + "idle");
            };
        
        _animator.AnimationEventTriggered += (a, c, frame) =>
            {
                string eventInfo = c.frames[frame].eventInfo;
                if(eventInfo == "drop" && candles != null)
                {
                    candles.doFallDown();
                    // Clearing the reference makes the drop event call doFallDown only once.
                    candles = null;
                }
            };

        _animator.Play(_prefix + "idle");

        if(Level.S.currentLevel == 4 && !GameManager.S.player.isCompleted(Player.TutorialStage.lv5_crocodile))
            _isEnabled = false;

        Level.S.tutorial.onJokeActivation += (stage) =>
        {
            if (stage == Player.TutorialStage.lv5_crocodile)
            {
                TutorialPanel.S.showAndLink(tutorialTarget, TutorialPanel.Mode.press, 5.0f);
                _isEnabled = true;
                return true;
            }
            return false;
        };
    }

    void Update()
    {
        // Checked every frame, so a collider switched off elsewhere is back on by the next Update.
        if(!collider.enabled)
            collider.enabled = true;
    }

    public void onHitTest(Vector3 point, GameData.Weapon weapon_, GameObject obj)
    {
        if (!_isEnabled)
            return;

        if (weapon == weapon_ || weapon == Weapon.all)
        {
            Level.S.tutorial.completeStage(Player.TutorialStage.lv5_crocodile);
            _animator.Play(_prefix + "action");
            GameManager.S.prefabs.playOneShot(sHit, false);
        }
    }
}
