using System.Linq;
using Core;
using GameData;
using UnityEngine;
using Xunit;
using Stage = GameData.Player.TutorialStage;

/// The level's end (win, unlock, ending, loss), Pause, the HUD and the tutorial, driven
/// through the host's level scene with taps, clicks and keys.
public class LevelEndTests
{
    /// <summary>
    /// Reads GameManager.S on every access, so after a reboot it gives the new engine's player, not
    /// the previous one.
    /// </summary>
    static Player player { get { return GameManager.S.player; } }

    static T ui<T>() where T : Component
    {
        // Gives the first live object that has a T and is active in the hierarchy. First throws
        // when there is none, which fails the test.
        return EngineHost.liveObjects().Select(g => g.GetComponent<T>()).First(c => c != null && c.gameObject.activeInHierarchy);
    }

    static void level(int index, string dataDir = null)
    {
        // The seed is fixed before the boot, so the level's random draws start from the same value
        // on every run.
        Random.seed = 7;
        Boot.toLevel(index, dataDir);
        // Boot.toLevel only checks that a Level exists once its 300-frame bound runs out. This
        // assert fails the test if play never began.
        Assert.Equal(Level.State.play, Level.S.LevelState);
    }

    // Shoots the bandits in sight, sitting down to reload when empty, until done.
    static void shootUntil(System.Func<bool> done)
    {
        // There are at most 3000 steps. Each step reloads by sitting down, taps the first bandit
        // that can be hit, or waits six frames. The done condition is checked before each step.
        for (int i = 0; i < 3000 && !done(); i++)
        {
            // An actor whose Collider is disabled is skipped, because Physics.Raycast ignores
            // disabled colliders and a tap on it would hit nothing. Every Actor object is assumed
            // to have a Collider.
            GameObject a = EngineHost.liveObjects().FirstOrDefault(g => g.activeInHierarchy && g.GetComponent<Actor>() != null && g.GetComponent<Collider>().enabled);
            if (Level.S.playerHero.CurrentRounds == 0)
                Host.run("tap sitdown");
            else if (a != null)
                Boot.tap(a.transform);
            else
                Host.frames(6);
        }
        // Fails the test when the step bound ran out first.
        Assert.True(done());
    }

    [Fact]
    public void winShowsEndGameCountersThenNextLevel()
    {
        level(0);
        shootUntil(() => Level.S.LevelState == Level.State.endGame);
        // Won only with the budget spent and no place occupied.
        Assert.Equal(0, Level.S.activeSpawns);
        Assert.True(Level.S.IsWin);
        // Two frames let the end window reach the top of the stack.
        Host.frames(2);
        Assert.Equal(WindowManager.Window.EndGame, Boot.top);
        var end = GameManager.S.windowManager.GetTopWindowAs<Window_EndGame>();
        Assert.True(end.buttonsWin.activeSelf);
        Assert.False(end.buttonsLose.activeSelf);
        // The score counter starts at zero and counts up to Level.S.scoreCount during the
        // following 2.5 seconds.
        Assert.Equal(0, end.txtScores.Value);
        Host.run("wait 2.5");
        Assert.True(Level.S.scoreCount > 0);
        Assert.Equal(Level.S.scoreCount, end.txtScores.Value);
        // Winning index 0 unlocks index 1.
        Assert.True(player.hasLevel(1));

        Host.run("click btContinue");
        // Level.S can be null while the next level loads, hence the null check.
        Boot.until(() => Level.S != null && Level.S.LevelState == Level.State.play, 10);
        Assert.Equal(1, Level.S.currentLevel);
        Assert.Equal(WindowManager.Window.Game, Boot.top);
    }

    // Restart replays the won level with the progress it had; Continue goes on; Menu and Exit leave.
    [Theory]
    [InlineData(true, "btRestart", 0, 0)]
    [InlineData(false, "btRestart", 0, 0)]
    [InlineData(true, "btContinue", 1, 1)]
    [InlineData(false, "btContinue", 1, 1)]
    [InlineData(true, "btMenu", -1, 1)]
    [InlineData(true, "btExit", -1, 1)]
    public void endGameButtonsAfterWin(bool campaign, string button, int nextPlayed, int campaignLevel)
    {
        level(0);
        player.campaignMode = campaign;
        // Wins at once without shooting. The campaign flag was set after the level started, so
        // only the end handling reads it.
        Level.S.winLevel();
        Host.frames(3);
        Assert.Equal(WindowManager.Window.EndGame, Boot.top);
        Host.run("click " + button);
        Host.frames(30);
        // Example row (false, "btContinue", 1, 1): a free-play win of level 0 continues into level
        // 1, which sets nextCampaignLevel to 1 and campaignMode to true. In the Restart rows
        // nextCampaignLevel stays 0.
        Assert.Equal(campaignLevel, player.nextCampaignLevel);
        if (nextPlayed >= 0)
        {
            Assert.Equal(nextPlayed, Level.S.currentLevel);
            // A free-play win that reaches a locked level goes on in campaign mode.
            Assert.Equal(campaign || nextPlayed > 0, player.campaignMode);
        }
        else
            Assert.True(button == "btExit" ? EngineHost.quitRequested : GameManager.S.CurrentState == GameManager.State.MainMenu);
    }

    [Fact]
    public void weaponUnlockComesBeforeEndGame()
    {
        level(7);
        Level.S.winLevel();
        Host.frames(3);
        Assert.Equal(WindowManager.Window.UnlockWeapon, Boot.top);
        Assert.True(player.hasWeapon(Weapon.rifle));
        Assert.Equal("you_got_a_shotgun", ui<Window_UnlockWeapon>().imgWeapon.spriteName);
        // A click before the wait leaves the unlock window on top. The same click after three
        // seconds closes it and shows the end window with the win buttons.
        Host.run("click bgClick");
        Assert.Equal(WindowManager.Window.UnlockWeapon, Boot.top);
        Host.run("wait 3");
        Host.run("click bgClick");
        Assert.Equal(WindowManager.Window.EndGame, Boot.top);
        Assert.True(GameManager.S.windowManager.GetTopWindowAs<Window_EndGame>().buttonsWin.activeSelf);
    }

    [Fact]
    public void lastLevelEndsWithStoryThenCredits()
    {
        // The stand-in has no buildings, so the minigun level is won as it starts.
        level(19);
        Host.frames(3);
        Assert.Equal(WindowManager.Window.Story, Boot.top);
        // Four story pictures, final_01 to final_04, with one click to move past each.
        for (int i = 1; i <= 4; i++)
        {
            Assert.Equal("final_0" + i, ui<Window_Story>().imgStory.spriteName);
            Host.run("click bgClick");
        }
        Assert.Equal(WindowManager.Window.Credits, Boot.top);
        // The closing text of the credits shows only after sixteen seconds.
        Host.run("wait 16");
        Assert.True(Boot.shown(ui<Window_Credits>().txtEndGame.transform));
        Host.run("click bgClick");
        Host.frames(10);
        Assert.Equal(GameManager.State.MainMenu, GameManager.S.CurrentState);
    }

    [Fact]
    public void lossAtZeroHitPointsShowsLoseButtons()
    {
        // Level index 15 plays with the level logic paused by its script.
        level(15);
        Assert.True(Level.S.allLevelPaused);
        // Five points of damage, the number a level starts with (see the check after the restart),
        // take the hit points to zero.
        Level.S.hitPlayer(5, true);
        Assert.True(Level.S.IsLose);
        Assert.Equal(Level.State.playerDeath, Level.S.LevelState);
        // The death pause runs in game time, slowed by the death clip.
        Boot.until(() => Boot.top == WindowManager.Window.EndGame, 30);
        Assert.False(Level.S.IsWin);
        Assert.Equal(WindowManager.Window.EndGame, Boot.top);
        var end = GameManager.S.windowManager.GetTopWindowAs<Window_EndGame>();
        Assert.True(end.buttonsLose.activeSelf);
        Assert.False(end.buttonsWin.activeSelf);
        Assert.Equal("yl_pic_00", end.imgLevel.spriteName);
        // A loss unlocks no next level.
        Assert.False(player.hasLevel(16));
        // Pause is refused once the level has ended.
        Host.run("key Escape");
        // Neither Escape nor the pause button replaces the end window.
        Host.run("tap btPause");
        Assert.Equal(WindowManager.Window.EndGame, Boot.top);
        Host.run("click btRestart");
        Boot.until(() => Level.S != null && Level.S.LevelState == Level.State.play, 10);
        Assert.Equal(15, Level.S.currentLevel);
        // A restart gives back the full five hit points.
        Assert.Equal(5, Level.S.hitPoints);
    }

    [Fact]
    public void pauseFreezesPlayUntilContinueThenRestartAndMenu()
    {
        level(3);
        var hero = Level.S.playerHero;
        Host.run("key Escape");
        Assert.Equal(WindowManager.Window.Pause, Boot.top);
        // Pause stops game time and blocks player input.
        Assert.True(ttCore.GameTime.gamePaused);
        Assert.False(Level.S.CanUserInput);
        int spawns = Level.S.activeSpawns;
        Host.run("wait 5");
        Host.run("tap 100 700");
        // Five paused seconds change no spawns, and a tap at (100, 700) fires no round.
        Assert.Equal(spawns, Level.S.activeSpawns);
        Assert.Equal(hero.maxRounds, hero.CurrentRounds);

        Host.run("click btContinue");
        Assert.Equal(WindowManager.Window.Game, Boot.top);
        Assert.False(ttCore.GameTime.gamePaused);
        Host.run("tap 100 700");
        // The same tap after Continue costs exactly one round.
        Assert.Equal(hero.maxRounds - 1, hero.CurrentRounds);

        Level old = Level.S;
        Host.run("click btPause");
        Host.run("click btRestart");
        // The restart is detected by a new Level instance, so the held reference to the old level
        // shows that a fresh one was built.
        Boot.until(() => Level.S != null && Level.S != old, 10);
        Assert.Equal(3, Level.S.currentLevel);
        // A few frames pass before the Game window is back on top.
        Host.frames(5);
        Assert.Equal(WindowManager.Window.Game, Boot.top);
        Host.run("click btPause");
        Host.run("click btMenu");
        Host.frames(10);
        Assert.Equal(GameManager.State.MainMenu, GameManager.S.CurrentState);
    }

    [Fact]
    public void hudShowsScoreRoundsLivesHeroModeAndHits()
    {
        level(3);
        var hud = ui<Window_Game>();
        var hero = Level.S.playerHero;
        shootUntil(() => Level.S.scoreCount > 0);
        Assert.Equal(Level.S.scoreCount, hud.txtScores.Value);
        // Sitting down refills the gun before rounds are counted down to three.
        Host.run("tap sitdown");
        while (hero.CurrentRounds > 3)
            Host.run("tap 100 700");
        // At three rounds the bullet counter flashes and the reload picture shows.
        Assert.Equal(3, hud.txtBullets.Value);
        Assert.True(hud.pBulletRoot.GetComponent<ttFlashColor>().IsEnabled);
        Assert.True(Boot.shown(hud.imgReloadPistol.transform));

        // Sitting, shots hit the cover; when it is gone, hero mode.
        Host.run("tap sitdown");
        // At most fifty single hits; the loop stops as soon as the state leaves play, which should
        // be when hero mode starts.
        for (int i = 0; i < 50 && Level.S.LevelState == Level.State.play; i++)
            Level.S.hitPlayer(1, true);
        Assert.Equal(Level.State.startHeroMode, Level.S.LevelState);
        Assert.True(Boot.shown(hud.imgHeroMode));
        // The lives counter still reads five, so the hits taken while sitting cost no lives.
        Assert.Equal(5, hud.txtLife.Value);
        // Hero mode returns to play within four seconds.
        Boot.until(() => Level.S.LevelState == Level.State.play, 4);
        Assert.False(Boot.shown(hud.imgHeroMode));

        Level.S.hitPlayer(1, true);
        // Trace: 5 - 1 = 4. The hit picture flashes, but the heart does not yet.
        Assert.Equal(4, hud.txtLife.Value);
        Assert.True(hud.imgPlayerHit.IsEnabled);
        Assert.False(hud.pHeart.IsEnabled);
        Level.S.hitPlayer(3, true);
        // Trace: 4 - 3 = 1. At one life the heart flashes.
        Assert.Equal(1, hud.txtLife.Value);
        Assert.True(hud.pHeart.IsEnabled);
    }

    // The hit picture flashes once and ends transparent.
    [Fact]
    public void hitPictureFlashesOnceAndClears()
    {
        level(2);
        var hit = ui<Window_Game>().imgPlayerHit;
        Level.S.hitPlayer(1, true);
        Assert.True(hit.IsEnabled);
        // Within three seconds the flash ends, leaving the sprite's alpha at zero.
        Assert.True(Boot.until(() => !hit.IsEnabled, 3));
        Assert.Equal(0, hit.GetComponent<tk2dSprite>().color.a);
    }

    [Fact]
    public void tutorialStagesOfLevel0()
    {
        level(0);
        var tutorial = Level.S.tutorial;
        var panel = TutorialPanel.S;
        // Waits up to ten seconds for the first bandit to bring up its stage.
        Boot.until(() => tutorial.currentStage == Stage.lv1_firstBandit, 10);
        Assert.True(panel.tutorialVisible);
        // Single also asserts that exactly one actor is present.
        Actor bandit = Level.S.ActorRoot.GetComponentsInChildren<Actor>().Single();
        // The panel is placed at the bandit's tutorial point.
        Assert.Equal(bandit.tutorialRoot.position.x, panel.transform.position.x);
        Assert.True(Boot.shown(panel.imgFingerL) || Boot.shown(panel.imgFingerR));
        // Spawning waits while the panel shows (the level allows three bandits).
        Host.run("wait 4.5");
        Assert.Equal(1, Level.S.activeSpawns);
        Host.run("wait 3");
        // Three more seconds complete the first-bandit stage.
        Assert.True(player.isCompleted(Stage.lv1_firstBandit));

        for (int i = 0; i < 3; i++)
            Host.run("tap 100 700");
        // Three shots lead to the reload stage.
        Assert.Equal(Stage.lv1_tutReload, tutorial.currentStage);
        Assert.True(panel.tutorialVisible);
        Host.run("tap sitdown");
        // Sitting down refills the gun and completes the reload stage.
        Assert.Equal(Level.S.playerHero.maxRounds, Level.S.playerHero.CurrentRounds);
        Assert.True(player.isCompleted(Stage.lv1_tutReload));

        Boot.until(() => tutorial.currentStage == Stage.lv1_sitDown, 60);
        // By the sit-down stage, spawning has reached the level's three bandits.
        Assert.Equal(3, Level.S.activeSpawns);
        Assert.True(panel.tutorialVisible);
    }

    // The hit-point hint shows at the heart without a finger, completes when it hides, is saved
    // with the level's end and is not shown again in a later run.
    [Fact]
    public void hitPointHintCompletedIsSavedAndNotShownAgain()
    {
        string dir = Boot.engine();
        // level() reboots the engine over this same folder, so the second boot below reads what
        // this run saved.
        level(3, dir);
        var panel = TutorialPanel.S;
        Level.S.hitPlayer(1, true);
        // The first hit brings up the hit-point hint.
        Assert.Equal(Stage.lvNone_hitPoints1, Level.S.tutorial.currentStage);
        Assert.True(panel.tutorialVisible);
        Assert.Equal(panel.pHealthTM.position.x, panel.transform.position.x);
        Assert.False(Boot.shown(panel.imgFingerL) || Boot.shown(panel.imgFingerR));
        Host.run("wait 3.2");
        Assert.True(player.isCompleted(Stage.lvNone_hitPoints1));
        // Trace: one hit plus these four makes five, which ends the level in a loss and saves the
        // progress.
        Level.S.hitPlayer(4, true);
        Boot.until(() => Boot.top == WindowManager.Window.EndGame, 30);

        // A fresh engine over the same folder reads the completed hint back from the save.
        level(3, dir);
        Assert.True(player.isCompleted(Stage.lvNone_hitPoints1));
        Level.S.hitPlayer(1, true);
        Assert.Equal(Stage.NONE, Level.S.tutorial.currentStage);
        Assert.False(TutorialPanel.S.tutorialVisible);

        // With the tutorial switched off in the saved game, no health hint shows.
        dir = Boot.toMainMenu();
        player.tutorialEnabled = false;
        player.save();
        level(3, dir);
        Level.S.hitPlayer(1, true);
        Assert.False(TutorialPanel.S.tutorialVisible);
    }
}
