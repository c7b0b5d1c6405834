/*
 * Shows the end-of-level result: a picture for a win or a loss, animated score and joke percentage
 * counters, win or lose buttons, and, after levels 8 and 16, a cloud holding a social or rating
 * panel. onShow records the player's level state for restart, pauses game time and advances to the
 * next level on victory. _onUpdate starts the counter animation after a wait and handles the
 * cloud's timed hide. Each exit button sets gameTerminating and switches the game state only after
 * the window is popped.
 */
using System;
using UnityEngine;
using Core;

class Window_EndGame : BaseWindow {
    private tk2dSprite _pFader;

    public TextNumView      txtScores;
    public TextNumView      txtSecrets;
    public tk2dSprite       imgLevel;
    public tk2dSprite       imgFullVersion;
    public GameObject       buttonsWin;
    public GameObject       buttonsLose;
    public GameObject       pStars;
    public GameObject       pSocial;
    public GameObject       bgCloud;
    public tk2dSpriteAnimator   imgCloud;

    private bool _wasRateClick;
    private bool _socialMode;
    /// <summary>
    /// Set on winning at level 8 or 16; cleared when the cloud is shown.
    /// </summary>
    private bool _needSocialWindow;
    private bool _socialVisible;
    private bool _hasNextLevel;
    private int  _replayLevel;
    private int  _replayCampaignLevel;
    private bool _replayCampaignMode;

    /// <summary>
    /// Index 0 is the loss picture; 1 to 3 follow pistol, rifle and machinegun.
    /// </summary>
    private static String[] g_levelImg = { "yl_pic_00", "win_1", "win_2", "win_3" };
    public float socialShowTime = 5;
    public float starsShowTime = 3;

    /// <summary>
    /// Both counters start from fixed values in onShow and are animated to their targets in
    /// _onUpdate.
    /// </summary>
    private ttCore.EnvelopeF _jokes = new ttCore.EnvelopeF(0);
    private ttCore.EnvelopeF _scores = new ttCore.EnvelopeF(0);

    public float animTime       = 1;
    public float animWaitTime   = 1;
    private float _animWaitTimer = -1;
    private float _cloudVisibleTimer = -1;

    public override void onCreate() {
        base.onCreate();

        imgCloud.dontPause = true;
    
        bgCloud.gameObject.SetActive(true);
        bgCloud.setVisible(false);

        // Both cloud panels start inactive; the end of the cloud's show animation turns one of
        // them on.
        pStars.SetActive(false);
        pSocial.SetActive(false);

        if(imgFullVersion != null) {
            imgFullVersion.setVisible(false);
        }

        OnBeforeSetVisible += delegate(bool visible) {
            if(visible) {
                GameManager.S.prefabs.playOneShot(Level.S.IsWin ?  GameManager.S.prefabs.sUIWin : GameManager.S.prefabs.sUILose);
            } else {
                GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sUIHide);
            }
        };

        // Destroying any star in the rating panel marks a rate click, which is acted on when the
        // cloud timer runs out.
        foreach (Destructable d in pStars.GetComponentsInChildren<Destructable>(true)) {
            d.OnDestroy += delegate(Destructable d1) {
                _wasRateClick = true;
                return false;
            };
        }

        // The end of scloud_show reveals the social panel at level 8 and the stars otherwise; the
        // end of any other clip clears the cloud and brings the buttons back.
        imgCloud.AnimationCompleted += delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip c) {
            if(c.name == "scloud_show") {
                if(_socialMode) {
                    pSocial.SetActive(true);
                } else {
                    pStars.SetActive(true);
                }
            } else {
                pStars.SetActive(false);
                pSocial.SetActive(false);
                bgCloud.setVisible(false);
                _socialVisible = false;
                _updateButtons();
            }
        };

        OnSocialButtonPress += delegate {
            Core.GlobalSettings.S.needAutoContinue = true;
            socialCloud_Hide();
        };

        // The cloud waits until the window is fully visible.
        OnAfterSetVisible += delegate (bool v) {
            if(v && _needSocialWindow) {
                socialCloud_Show();
            }
        };
    }


    public override void onShow(params System.Object[] args) {

        base.onShow(args);

        // Level 8 shows the social panel instead of the stars.
        _socialMode     = GameManager.S.player.nextLevel == 8;
        _replayLevel    = GameManager.S.player.nextLevel;
        _replayCampaignLevel = GameManager.S.player.nextCampaignLevel;
        _replayCampaignMode  = GameManager.S.player.campaignMode;

        // Pauses game time; imgCloud was given dontPause in onCreate.
        ttCore.GameTime.gamePaused = true;

        AudioListener.pause = false;

        if(ScreenFader.S != null) {
            ScreenFader.S.setVisible(true);
        }

        bool victory = Level.S.IsWin;
        // Starts at the joke percentage from the start of the level, rounded up: 0.423 gives 43.
        _jokes.Set( Mathf.CeilToInt( Level.S.initialJokePercent * 100) );
        _scores.Set(0);

        _animWaitTimer = animWaitTime;
        if(victory) {
            switch (GameManager.S.player.currentWeapon) {
                case GameData.Weapon.pistol:
                    imgLevel.SetSprite(g_levelImg[1]);
                    break;
                case GameData.Weapon.rifle:
                    imgLevel.SetSprite(g_levelImg[2]);
                break;
                case GameData.Weapon.machinegun:
                    imgLevel.SetSprite(g_levelImg[3]);
                    break;
            }

            // nextLevel is read here, before switchNextLevel below changes it.
            if(GameManager.S.player.nextLevel == 8 || GameManager.S.player.nextLevel == 16) {
                _needSocialWindow = true;
            }

        } else {
            imgLevel.SetSprite(g_levelImg[0]);
        }

        _socialVisible = false;
        _updateButtons();

        if(txtSecrets != null) {
            txtSecrets.Value = (int)_jokes.Get();
        }

        if(txtScores.Visible) {
            txtScores.Value = (int)_scores.Get();
        }

        _updateWeaponView();

		// switchNextLevel runs only on victory; its result decides in btContinue_Click between
		// loading a level and returning to Init.
		_hasNextLevel = victory && GameManager.S.player.switchNextLevel();

        GoogleAnalytics.LogScreen("EndGame"); 
    }

	private void _updateButtons() {
        bool victory = Level.S.IsWin;

        // Both button sets stay hidden while the cloud is pending or on screen.
        buttonsWin.SetActive(victory && !_needSocialWindow && !_socialVisible);
        buttonsLose.SetActive(!victory && !_needSocialWindow && !_socialVisible);
    }

    private void btMenu_Click() {
        ttCore.GameTime.gameTerminating = true;
        windowManager.popWindow(this, delegate {
            GameManager.S.switchState(GameManager.State.Init);
        });
    }

    private void btRestart_Click() {
        // Restores the level and campaign progress recorded before onShow advanced them.
        GameManager.S.player.nextLevel = _replayLevel;
        GameManager.S.player.nextCampaignLevel = _replayCampaignLevel;
        GameManager.S.player.campaignMode = _replayCampaignMode;
        ttCore.GameTime.gameTerminating = true;
        windowManager.popWindow(this, delegate {
            GameManager.S.switchState(GameManager.State.LoadingGame);
        });
    }

    private void btBank_Click() {
    }

    private void btExit_Click() {
        ttCore.GameTime.gameTerminating = true;
        windowManager.popWindow(this, delegate {
            Debug.Log("Quit");
            Application.Quit();
        });
    }

    private void btContinue_Click() {
        ttCore.GameTime.gameTerminating = true;
        windowManager.popWindow(this, delegate {
			if (_hasNextLevel) {
				GameManager.S.switchState(GameManager.State.LoadingGame);
			} else {
				GameManager.S.switchState(GameManager.State.Init);
			}
        });
    }

    private void socialCloud_Show() {
        _wasRateClick = false;
        bgCloud.setVisible(true);
        imgCloud.PlayFrom("scloud_show", 0);
        _needSocialWindow = false;
        _socialVisible = true;
        Debug.Log("socialCloud_Show");
        _updateButtons();

        if(_socialMode) {
            _cloudVisibleTimer = socialShowTime;
        } else {
            _cloudVisibleTimer = starsShowTime;
        }
    }

    private void socialCloud_Hide() {
        // A hide is ignored while the cloud animation is still playing.
        if(imgCloud.Playing) {
            return;
        }

        _needSocialWindow 	= false;
        pStars.SetActive(false);
        pSocial.SetActive(false);
        imgCloud.PlayFrom("scloud_hide", 0);
        _cloudVisibleTimer  = -1;
    }

	protected override void _onUpdate(float dt) {
        // After animWaitTime, scores run from 0 to the level score and jokes from the starting
        // percentage to the player's current one, each over animTime.
        if(_animWaitTimer > 0) {
            _animWaitTimer -= dt;
            if(_animWaitTimer <= 0) {
                _animWaitTimer = -1;

                _scores.SetWithTime(Level.S.scoreCount, animTime);
                float jp = GameManager.S.player.calculateJokePercent();

                _jokes.SetWithTime(Mathf.CeilToInt(jp * 100), animTime);
            }
        }

        if(_cloudVisibleTimer > 0) {
            _cloudVisibleTimer -= dt;
            if(_cloudVisibleTimer <= 0) {
                _cloudVisibleTimer = -1;
                // A star hit while the cloud was up triggers the rate action just before the cloud
                // hides.
                if(_wasRateClick) {
                    _wasRateClick = false;
                    btSocial_rate_Click();
                }
                socialCloud_Hide();
            }
        }

        // The counters are pushed to the text views every frame; the views skip values that have
        // not changed.
        _scores.TimePass(dt);
        _jokes.TimePass(dt);

        if(txtSecrets != null) {
            txtSecrets.Value = (int)_jokes.Get();
        }


        if(txtScores.Visible) {
            txtScores.Value = (int)_scores.Get();
        }
	}
}
