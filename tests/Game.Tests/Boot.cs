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
}
