using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep their state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Starts the program as a new run would: a fresh engine over a data folder.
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
}
