using System;
using System.Globalization;
using System.IO;
using Core;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep their state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Starts the program as a new run would: a fresh engine over a data folder; and the waits, taps
/// and looks the tests share.
static class Boot
{
    /// A fresh engine; the data folder is a new empty one unless given (a restart keeps it).
    public static string engine(string dataDir = null)
    {
        EngineHost.reset();
        dataDir = dataDir ?? Directory.CreateTempSubdirectory("game-test").FullName;
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataDir);
        if (GameData.Data.S == null)
            GameData.Data.S = new GameData.Data();
        return dataDir;
    }

    /// The host's start scene, run until the main menu is up.
    public static string toMainMenu(string dataDir = null)
    {
        dataDir = engine(dataDir);
        Host.start();
        Host.frames(10);
        Assert.Equal(GameManager.State.MainMenu, GameManager.S.CurrentState);
        return dataDir;
    }

    /// From the main menu into level index `level` as Select level starts it, run until play begins
    /// (or for at most ten seconds of frames, where a tutorial panel holds the start).
    public static void toLevel(int level, string dataDir = null)
    {
        toMainMenu(dataDir);
        GameManager.S.player.nextLevel = level;
        GameManager.S.windowManager.popAllWindows();
        GameManager.S.switchState(GameManager.State.LoadingGame);
        for (int i = 0; i < 300 && (Level.S == null || Level.S.LevelState != Level.State.play); i++)
            Host.frames(1);
        Assert.NotNull(Level.S);
    }

    /// The window on top of the stack.
    public static WindowManager.Window top { get { return GameManager.S.windowManager.TopWindowId; } }

    /// Runs frames until done holds, for at most `seconds` of frames; returns done().
    public static bool until(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds / Host.frameTime && !done(); i++)
            Host.frames(1);
        return done();
    }

    /// A tap at the object's screen point, as a finger gives it.
    public static void tap(Component target)
    {
        Vector3 p = Host.screenPoint(target.gameObject);
        Assert.Null(Host.run(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y)));
    }

    /// A tap on the object; an empty gun is reloaded first by sitting down (refused while a tutorial
    /// hint shows, so tried again).
    public static void shoot(Component target)
    {
        for (int i = 0; i < 30 && Level.S.playerHero.CurrentRounds == 0; i++)
            Host.run("tap sitdown");
        tap(target);
    }

    /// A prefab instance under the level stand-in, in front of the spawn places.
    public static GameObject put(string prefab, float x, float y)
    {
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefab));
        go.transform.parent = Level.S.transform;
        go.transform.localPosition = new Vector3(x, y, 5);
        return go;
    }

    /// Whether the object's renderer draws it.
    public static bool shown(Component c)
    {
        return c.GetComponent<Renderer>().enabled;
    }
}
