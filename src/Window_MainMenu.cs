/*
 * Drives the main menu, whose buttons each pop this window and then open another window or change
 * game state. A social cloud uses _cloudVisibleTimer as its state: -1 means hidden, and a positive
 * value counts down the seconds until it hides itself. The show clip's completion reveals the
 * social panel, and the hide clip's completion removes the panel and the background. continueGame
 * is static and begins the campaign at the saved level.
 */
using UnityEngine;

class Window_MainMenu: Core.BaseWindow
{
    public tk2dSprite	textGame;
    
    public GameObject pSocial;
    public GameObject bgCloud;
    public float socialShowTime = 5;
    public tk2dSpriteAnimator imgCloud;
    
    /// <summary>
    /// Above zero while the social cloud is shown; -1 otherwise.
    /// </summary>
    float _cloudVisibleTimer = -1;
    
    public override void onShow(params object[] args)
    {
        base.onShow(args);

        Core.GlobalSettings.S.needAutoContinue = false;

        bgCloud.setVisible(false);
        pSocial.SetActive(false);
        // The show clip reveals the social panel; any other completed clip, namely the hide clip,
        // clears the panel and background.
        imgCloud.AnimationCompleted += (a, c) =>
        {
            if (c.name == "scloud_show")
                pSocial.SetActive(true);
            else
            {
                pSocial.SetActive(false);
                bgCloud.setVisible(false);
            }
        };
        
        // Pressing a social button also closes the cloud.
        OnSocialButtonPress += () => socialCloud_Hide();
        
        GoogleAnalytics.LogScreen("MainMenu");
        
        _playWindowMusic();
    }
    
    protected override bool _playWindowMusic()
    {
        GameManager.S.prefabs.playMusic(GameManager.S.prefabs.mMainMenu);
        return true;
    }
    
    public override bool onBackButton()
    {
        // Claims the back press only when the cloud is up, so otherwise the default back handling
        // applies.
        if (_cloudVisibleTimer > 0)
        {
            socialCloud_Hide();

            return true;
        }
        return false;
    }
    
    void btStartGame_Click()
    {
        windowManager.popWindow(this, () => continueGame());
    }
    
    public static void continueGame()
    {
        Core.GlobalSettings.S.needAutoContinue = false;
        GameManager.S.player.campaignMode = true;
        GameManager.S.player.nextLevel = GameManager.S.player.nextCampaignLevel;
        // Level 0 is a fresh campaign, so the tutorial is switched on and the intro story plays
        // before loading.
        if (GameManager.S.player.nextLevel == 0)
        {
            GameManager.S.player.tutorialEnabled = true;
        }

        if (GameManager.S.player.nextLevel == 0)
            GameManager.S.windowManager.pushWindow(Core.WindowManager.Window.Story);
        else
            GameManager.S.switchState(GameManager.State.LoadingGame);
    }

    void btSelectLevel_Click()
    {
        windowManager.popWindow(this, () =>
        {
            GameManager.S.player.campaignMode = false;
            windowManager.pushWindow(Core.WindowManager.Window.SelectLevel);
        });
    }
    
    void btShop_Click()
    {
    }

    void btHighscore_Click()
    {
        windowManager.popWindow(this, () => windowManager.pushWindow(Core.WindowManager.Window.Highscores));
    }

    void btCredits_Click()
    {
        windowManager.popWindow(this, () => windowManager.pushWindow(Core.WindowManager.Window.Credits));
    }

    void btExit_Click()
    {
        windowManager.popWindow(this, () =>
        {
            Debug.Log("Quit");
            Application.Quit();
        });
    }

    void btSocial_Click()
    {
        socialCloud_Show();
    }

    void socialCloud_Show()
    {
        bgCloud.setVisible(true);
        imgCloud.PlayFrom("scloud_show", 0);
        _cloudVisibleTimer = socialShowTime;
    }

    void socialCloud_Hide()
    {
        // A hide request is ignored while any cloud clip is still playing.
        if (imgCloud.Playing)
            return;
        
        pSocial.SetActive(false);
        imgCloud.PlayFrom("scloud_hide", 0);
        _cloudVisibleTimer = -1;
    }

    void btResetProgress_Click()
    {
        // Clears the machinegun purchase flag before the player's progress is reset.
        Core.GlobalSettings.S.machinegunBought = false;
        GameManager.S.player.newGame();
    }
    
    protected override void _onUpdate(float dt)
    {
        if (_cloudVisibleTimer > 0)
        {
            _cloudVisibleTimer -= dt;
            // Resets to -1 before hiding so the countdown cannot fire again.
            if (_cloudVisibleTimer <= 0)
            {
                _cloudVisibleTimer = -1;
                socialCloud_Hide();
            }
        }
    }
}
