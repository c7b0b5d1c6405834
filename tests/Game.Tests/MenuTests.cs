/*
 * Drives the menus from the host's start scene: each test boots to the main menu with Boot,
 * presses buttons by name through Host.run click commands, lets time pass with wait commands, and
 * checks the top window, the music source and player or global settings. The helpers read the
 * window manager and the music source from GameManager.S on every access, so they follow whatever
 * the latest boot built. recordOpened has to be called after the boot and before the action whose
 * windows it should catch, because it only sees openings from then on. Player fields are set
 * between the boot and the click that reads them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Core;
using UnityEngine;
using Xunit;
using W = Core.WindowManager.Window;

/// Menus and flow, through the host's start scene, and the rules they rest on.
public class MenuTests
{
    /// <summary>
    /// Read through GameManager.S on every access, so after a new Boot.toMainMenu it follows the
    /// current manager instead of one cached earlier.
    /// </summary>
    static WindowManager wm { get { return GameManager.S.windowManager; } }

    static void click(string name)
    {
        // Host.run must answer null, so any other reply fails the test at this click and not at a
        // later, less telling assertion.
        Assert.Null(Host.run("click " + name));
    }

    /// <summary>
    /// Looked up on each call by the child name music under the prefabs object; nothing is cached.
    /// </summary>
    static AudioSource music { get { return GameManager.S.prefabs.transform.FindChild("music").GetComponent<AudioSource>(); } }

    static void assertMusic(string clip)
    {
        // Both checks are needed: a stopped source still keeps its clip, and a playing source may
        // hold the wrong one.
        Assert.True(music.isPlaying);
        Assert.Equal(clip, music.clip.name);
    }

    static List<W> recordOpened()
    {
        var opened = new List<W>();
        // Only windows opened after this call are recorded, so the main menu from the boot is
        // missing and the expected sequences start with Story or Loading.
        wm.onWindowOpened += d => opened.Add(d.name);
        return opened;
    }

    [Fact]
    public void bootOpensMainMenuWithMusicAndAnalytics()
    {
        // Standard output goes to a StringWriter so the analytics line logged during boot can be
        // searched; the finally block restores it even if the boot throws, so later tests don't
        // write into this buffer.
        TextWriter stdout = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Boot.toMainMenu();
        }
        finally
        {
            Console.SetOut(stdout);
        }
        Assert.Equal(W.MainMenu, Boot.top);
        assertMusic("main_menu");
        Assert.Contains("GoogleAnalytics.LogScreen: MainMenu", log.ToString());
    }

    [Fact]
    public void continueCampaignPlaysIntroStoryOnlyAtLevelZero()
    {
        Boot.toMainMenu();
        List<W> opened = recordOpened();
        click("btStartGame");
        // At level zero the intro story opens first, and its picture turns from intro_01 to
        // intro_02 after the 10.1 s wait; five bgClick presses are then expected to lead into the
        // level.
        Assert.Equal(W.Story, Boot.top);
        Assert.Equal("intro_01", Host.find("imgStory", false).GetComponent<tk2dSprite>().spriteName);
        Host.run("wait 10.1");
        Assert.Equal("intro_02", Host.find("imgStory", false).GetComponent<tk2dSprite>().spriteName);
        for (int i = 0; i < 5; i++)
            click("bgClick");
        Assert.True(Boot.until(() => Level.S != null, 20));
        Assert.Equal(new[] { W.Story, W.Loading, W.Game }, opened);
        Assert.Equal(0, Level.S.currentLevel);

        Boot.toMainMenu();
        // With the campaign at level 3 the story is skipped: only Loading and Game open, and level
        // 3 starts.
        GameManager.S.player.nextCampaignLevel = 3;
        opened = recordOpened();
        click("btStartGame");
        Assert.True(Boot.until(() => Level.S != null, 20));
        Assert.Equal(new[] { W.Loading, W.Game }, opened);
        Assert.Equal(3, Level.S.currentLevel);
    }

    [Fact]
    public void selectLevelWrapsShowsLockAndStartsOnlyOpenLevels()
    {
        Boot.toMainMenu();
        click("btSelectLevel");
        Assert.Equal(W.SelectLevel, Boot.top);
        Assert.False(Boot.shown(Host.find("imgLock", false).transform));
        // Selection wraps: btLeft from level 0 gives 19, which shows the lock and hides btStart,
        // and a click on btStart there leaves SelectLevel on top; btRight wraps back to 0.
        click("btLeft");
        Assert.Equal(19, GameManager.S.player.nextLevel);
        Assert.True(Boot.shown(Host.find("imgLock", false).transform));
        Assert.False(Boot.shown(Host.find("btStart", false).transform));
        click("btStart");
        Assert.Equal(W.SelectLevel, Boot.top);
        click("btRight");
        Assert.Equal(0, GameManager.S.player.nextLevel);
        click("btBack");
        Assert.Equal(W.MainMenu, Boot.top);

        click("btSelectLevel");
        click("btStart");
        Assert.True(Boot.until(() => Level.S != null, 20));
        Assert.Equal(0, Level.S.currentLevel);
        // A level started from the selection leaves campaign mode off.
        Assert.False(GameManager.S.player.campaignMode);
    }

    // The secrets percent is rounded up (1 of 48 weapon jokes, 1.25 %, shows 2); an exact one
    // shows itself.
    [Theory]
    [InlineData(1, 0, 2)]
    [InlineData(4, 0, 5)]
    [InlineData(16, 0, 20)]
    [InlineData(0, 3, 30)]
    [InlineData(48, 4, 100)]
    public void highscoresShowScoreAndSecretsPercent(int jokes, int extras, int percent)
    {
        Boot.toMainMenu();
        GameData.Player p = GameManager.S.player;
        p.scoreCount = 1234;
        for (int i = 0; i < jokes; i++)
        {
            p.currentWeapon = i < 24 ? GameData.Weapon.pistol : GameData.Weapon.rifle;
            p.openJoke((GameConstants.JokeName)(i % 24));
        }
        for (int i = 0; i < extras; i++)
            p.openJoke(GameConstants.JokeName.mg_level17 + i);
        click("btHighscore");
        Assert.Equal(W.Highscores, Boot.top);
        Assert.Equal(1234, Host.find("txtScores", false).GetComponent<TextNumView>().Value);
        Assert.Equal(percent, Host.find("txtSecrets", false).GetComponent<TextNumView>().Value);
        click("btMenu");
        Assert.Equal(W.MainMenu, Boot.top);
    }

    [Fact]
    public void creditsCloseAtScrollEndToMenu()
    {
        Boot.toMainMenu();
        click("btCredits");
        Assert.Equal(W.Credits, Boot.top);
        assertMusic("credits");
        // Credits are still on top after 14 s and gone by 15.5 s, when the main menu music is
        // back.
        Host.run("wait 14");
        Assert.Equal(W.Credits, Boot.top);
        Host.run("wait 1.5");
        Assert.Equal(W.MainMenu, Boot.top);
        assertMusic("main_menu");
    }

    [Fact]
    public void mainMenuSocialCloudTimesOutAndBackClosesIt()
    {
        Boot.toMainMenu();
        click("btSocial");
        // The cloud's rate button exists 0.3 s after the press and is gone after a further 5 s
        // without input.
        Host.run("wait 0.3");
        Assert.NotNull(Host.find("btSocial_rate", true));
        Host.run("wait 5");
        Assert.Null(Host.find("btSocial_rate", true));
        click("btSocial");
        Host.run("wait 0.3");
        // Escape with the cloud open closes only the cloud: no quit is requested and the menu
        // stays, unlike Escape on the bare menu below.
        Host.run("key Escape");
        Assert.Null(Host.find("btSocial_rate", true));
        Assert.False(EngineHost.quitRequested);
        Assert.Equal(W.MainMenu, Boot.top);
    }

    [Fact]
    public void ratePressAtLevelEndResumesCampaignFromNextMenu()
    {
        Boot.toMainMenu();
        GameManager.S.player.nextCampaignLevel = 8;
        click("btStartGame");
        Assert.True(Boot.until(() => Level.S != null && Level.S.LevelState == Level.State.play, 20));
        Level.S.winLevel();
        Assert.True(Boot.until(() => Host.find("btSocial_rate", true) != null, 20));
        // At the end of level index 8 the rate button shows before btMenu does; pressing it sets
        // needAutoContinue, and btMenu after the 0.5 s wait starts level 9 and clears the flag.
        Assert.Null(Host.find("btMenu", true));
        click("btSocial_rate");
        Assert.True(GlobalSettings.S.needAutoContinue);
        Host.run("wait 0.5");
        click("btMenu");
        Assert.True(Boot.until(() => Level.S != null && Level.S.currentLevel == 9, 20));
        Assert.False(GlobalSettings.S.needAutoContinue);
    }

    // At the end of level index 16 the stars cloud shows; a star pressed (shot under the
    // rifle UI) rates once the cloud times out, and the next main menu resumes the campaign.
    [Fact]
    public void rateStarAtLevelEndResumesCampaignAfterCloudTimeout()
    {
        Boot.toMainMenu();
        GameManager.S.player.nextCampaignLevel = 16;
        click("btStartGame");
        Assert.True(Boot.until(() => Host.find("star3", true) != null, 20));   // the minigun level is won at once
        click("star3");
        // The star press alone doesn't set the flag; it is set 3.5 s later, once the cloud has
        // timed out and gone.
        Assert.False(GlobalSettings.S.needAutoContinue);
        Host.run("wait 3.5");
        Assert.True(GlobalSettings.S.needAutoContinue);
        Assert.Null(Host.find("star3", true));
        Host.run("wait 0.5");
        click("btMenu");
        Assert.True(Boot.until(() => Level.S != null && Level.S.currentLevel == 17, 20));
    }

    [Fact]
    public void resetProgressWritesNewGameAndClearsMachinegun()
    {
        Boot.toMainMenu();
        GameData.Player p = GameManager.S.player;
        // After these two calls machinegunBought is expected true, so the reset has a set flag to
        // clear.
        p.completeCurrentLevel();
        p.switchNextLevel();
        Assert.True(GlobalSettings.S.machinegunBought);
        click("btResetProgress");
        Assert.False(GlobalSettings.S.machinegunBought);
        // A new Player loaded from storage shows what the reset wrote, not what the in-memory
        // player holds.
        var saved = new GameData.Player();
        saved.loadOrCreate();
        Assert.True(saved.isNewGame);
        Assert.Equal(0, saved.nextLevel);
        Assert.False(saved.hasLevel(1));
        Assert.False(saved.hasWeapon(GameData.Weapon.machinegun));
    }

    [Theory]
    [InlineData("click btExit")]
    [InlineData("key Escape")]
    public void exitAndEscapeOnMainMenuQuit(string command)
    {
        Boot.toMainMenu();
        Assert.Null(Host.run(command));
        Assert.True(Host.ended);
    }

    [Fact]
    public void windowStackPushPopAndErrors()
    {
        Boot.toMainMenu();
        IWindow menu = wm.GetTopWindow();
        // MainMenu is on top, so pushing it again throws; popping by an id or an instance that is
        // not the top (Highscores) throws as well.
        Assert.Throws<Exception>(() => wm.pushWindow(W.MainMenu));
        wm.pushWindow(W.Highscores);
        Assert.Equal(W.Highscores, Boot.top);
        Assert.Throws<Exception>(() => wm.popWindow(W.MainMenu));
        Assert.Throws<Exception>(() => wm.popWindow(menu));
        bool after = false;
        // A null target pops the top window, and the callback has run by the time the call
        // returns.
        wm.popWindow(null, () => after = true);
        Assert.True(after);
        Assert.Equal(W.MainMenu, Boot.top);
        wm.pushWindow(W.Highscores);
        // After popAllWindows the stack is empty and a frame later the menu's buttons are gone;
        // popping the empty stack throws, and pushing MainMenu builds a new instance.
        wm.popAllWindows();
        Assert.False(wm.HasWindows);
        Host.frames(1);
        Assert.Null(Host.find("btStartGame", false));
        Assert.Throws<Exception>(() => wm.popWindow());
        Assert.Throws<Exception>(() => wm.popWindow(W.MainMenu));
        Assert.NotSame(menu, wm.pushWindow(W.MainMenu));
    }
}
