/*
 * Runs the in-level HUD: onShow picks weapon-specific sprites and the reload prompt, subscribes
 * six handlers to Level.S events and pushes the current hit points, rounds and score into the
 * views, and onHide removes the same six handlers. The level intro works as a chain:
 * _onLevelStarted plays "level_start_show", whose completion plays a sound and shows the level
 * number. While the level stays in startupPause, _onUpdate then hides the number and plays
 * "level_start_hide" so the cloud is gone as the startup timer runs out. The completion of the
 * hide clip finally hides the cloud.
 */
using UnityEngine;
using System.Linq;

class Window_Game: Core.BaseWindow
{
    public tk2dSprite	startCloud;
    public TextNumView startNum;
    public tk2dSprite	imgHeroMode;

    /// <summary>
    /// Length of the hide clip in seconds, used by _onUpdate to start hiding early enough.
    /// </summary>
    private float _cloudHideLen;

    public ttFlashColor pHeart;
    public tk2dSprite pBullets;
    public TextNumView txtBullets;
    public TextNumView txtScores;
    public TextNumView txtLife;
    public GameObject pBulletRoot;
    public GameObject imgReloadPistol;
    public GameObject imgReloadRifle;
    private GameObject imgReload;
    public ttFlashColor imgPlayerHit;

    /// <summary>
    /// Never reset, so the intro cloud plays at most once per window instance.
    /// </summary>
    private bool _wasStarted = false;

    public override void onShow(params object[] args)
    {
        base.onShow(args);
        if (TutorialPanel.S == null)
        {
            var tutorialPanel = GetComponentsInChildren<TutorialPanel>(true).First();
            tutorialPanel.gameObject.SetActive(true);
            tutorialPanel.enabled = true;
            
            tutorialPanel.init();
        }

        // For any other weapon imgReload keeps its earlier value, which is null on the first show,
        // and _onRoundsChanged then skips the reload prompt.
        if ( GameManager.S.player.currentWeapon == GameData.Weapon.pistol)
            imgReload = imgReloadPistol;
        else if (GameManager.S.player.currentWeapon == GameData.Weapon.rifle)
            imgReload = imgReloadRifle;

        imgReloadPistol.setVisible(false);
        imgReloadRifle.setVisible  (false);

        startCloud   .setVisible(false);
        imgHeroMode.setVisible(false);
        startNum     .Visible = false;
        pHeart.IsEnabled = false;
        
        var anim = startCloud.GetComponent<tk2dSpriteAnimator>();
        
        var hideClip = anim.GetClipByName("level_start_hide");
        // Frame count divided by the clip's frame rate, e.g. 12 frames at 24 fps gives 0.5
        // seconds.
        _cloudHideLen = hideClip.frames.Length/hideClip.fps;
        
        // Any completed clip not named "level_start_hide" is treated as the show clip finishing.
        anim.AnimationCompleted += (a, c) =>
        {
            if (c.name == "level_start_hide")
            {
                startCloud.setVisible(false);
            }
            else
            {
                GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sUIBeginLevel);
                
                // nextLevel is zero-based, so level index 0 is shown as 1.
                startNum.Value   = GameManager.S.player.nextLevel + 1;
                startNum.Visible = true;
            }
        };

        switch(GameManager.S.player.currentWeapon)
        {
            case GameData.Weapon.pistol:
                pBullets.SetSprite("bullet_pistol");
                break;
            case GameData.Weapon.rifle:
                pBullets.SetSprite("bullet_shotgun");
                break;
            case GameData.Weapon.machinegun:
                pBullets.SetSprite("bullet_mg");
                break;
        }
        txtLife.Value = Level.S.hitPoints;
        Level.S.OnLevelStarted += _onLevelStarted;
        Level.S.OnRoundsChanged += _onRoundsChanged;
        Level.S.OnScoresChanged += _onScoresChanged;
        Level.S.OnLevelStateChanged += _onLevelStateChanged;
        Level.S.OnPlayerHit += _onPlayerHit;
        Level.S.OnHitPointsChanged += _onHitPointsChanged;

        // The hero may not exist yet, in which case the ammo count is left until OnRoundsChanged
        // fires.
        if (Level.S.playerHero != null)
        {
            _onRoundsChanged(Level.S.playerHero.CurrentRounds);
        }
        _onScoresChanged(Level.S.scoreCount);

        if (ScreenFader.S != null)
            ScreenFader.S.setVisible(false);

        // Starts the intro directly when the level is already in startupPause at show time, not
        // only through OnLevelStarted.
        if (Level.S.LevelState == Level.State.startupPause)
            _onLevelStarted(false);
        
        GoogleAnalytics.LogScreen("Game");
    }
    
    public override void onHide(System.Action executeOnHide)
    {
        Level.S.OnRoundsChanged -= _onRoundsChanged;
        Level.S.OnScoresChanged -= _onScoresChanged;
        Level.S.OnLevelStarted -= _onLevelStarted;
        Level.S.OnLevelStateChanged -= _onLevelStateChanged;
        Level.S.OnPlayerHit -= _onPlayerHit;

        Level.S.OnHitPointsChanged -= _onHitPointsChanged;
        
        base.onHide(executeOnHide);
    }
    
    void _onPlayerHit()
    {
        imgPlayerHit.IsEnabled = true;

        GameManager.S.sfxManager.spawnInstant
        (
            pHeart.transform, 
            GameManager.S.prefabs.playerHeartFx, Vector3.one,
            Particles.SfxManager.SpawnPosition.sfxLayer
        );
    }

    void _onHitPointsChanged(int hp)
    {
        txtLife.Value = hp;
        txtLife.setVisible(hp > 0);
        pHeart.setVisible(hp > 0);
        // The heart hides at 0 hit points and flashes at 1 or fewer.
        pHeart.IsEnabled = hp <= 1;
    }

    void _onLevelStarted(bool isStarted)
    {
        // Only a false argument triggers the intro.
        if (!isStarted && !_wasStarted)
        {
            _wasStarted = true;

            startCloud.setVisible(true);
            startNum.Visible = false;
            startCloud.GetComponent<tk2dSpriteAnimator>().Play("level_start_show");
        }
    }

    void _onRoundsChanged(int v)
    {
        txtBullets.Value = v;

        // At 3 rounds or fewer the bullet icon flashes and the reload prompt appears and pulses,
        // e.g. 4 rounds hides it and 3 shows it.
        pBulletRoot.GetComponent<ttFlashColor>().IsEnabled = v <= 3;

        if (imgReload != null)
        {
            imgReload.GetComponent<ttCyclicScale>().IsEnabled = v <= 3;
            imgReload.setVisible(v <= 3);
        }
    }

    void _onScoresChanged(int v)
    {
        txtScores.Value = v;
    }

    void _onLevelStateChanged(Level.State state)
    {
        if (state == Level.State.startHeroMode)
        {
            GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sUIBeginHeroMode);

            imgHeroMode.setVisible(true);
        }
        else
        {
            imgHeroMode.setVisible(false);
        }
    }

    void btPause_Click(tk2dUIItem clickedUIItem)
    {
        // Pausing is refused once the game has ended or while a pause window is already on top.
        if (!(Level.S.LevelState == Level.State.endGame || windowManager.GetTopWindowAs<Window_Pause>() != null))
        {
            windowManager.pushWindow(Core.WindowManager.Window.Pause);
        }
    }
    
    protected override void _onUpdate(float dt)
    {
        // Acts only during startupPause while the level number is visible; hiding the number below
        // makes this fire once.
        if (Level.S.LevelState != Level.State.startupPause || !startNum.Visible)
            return;

        // Starts the hide when the remaining startup time is no longer than the hide clip, e.g.
        // timer 0.4 with a 0.5 s clip.
        if (Level.S.StartupTimer - _cloudHideLen <= 0)
        {
            startNum.Visible = false;
            startCloud.GetComponent<tk2dSpriteAnimator>().Play("level_start_hide");
        }
    }
}
