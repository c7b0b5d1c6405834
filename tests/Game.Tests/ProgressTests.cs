using System.IO;
using GameData;
using Xunit;

/// Progress and settings survive a restart; a damaged file starts a new game.
public class ProgressTests
{
    static Player load()
    {
        var p = new Player();
        p.loadOrCreate();
        return p;
    }

    [Fact]
    public void progressSurvivesRestart()
    {
        string dir = Boot.engine();
        Player p = load();
        p.scoreCount = 1234;
        p.completeCurrentLevel();
        Assert.True(p.switchNextLevel());
        Core.GlobalSettings.S.needAutoContinue = true;

        Boot.engine(dir);
        Player q = load();
        Assert.Equal(1234, q.scoreCount);
        Assert.Equal(1, q.nextLevel);
        Assert.True(q.hasLevel(1));
        Assert.False(q.hasLevel(2));
        Assert.True(Core.GlobalSettings.S.needAutoContinue);
    }

    [Fact]
    public void damagedFileStartsNewGame()
    {
        string dir = Boot.engine();
        // Version 7, cut short.
        File.WriteAllBytes(Path.Combine(dir, "player.info"), new byte[] { 7, 0, 0, 0, 0, 3, 0, 0, 0, 20 });
        Player p = load();
        Assert.Equal(0, p.nextLevel);
        Assert.True(p.isNewGame);
        Assert.False(p.hasLevel(1));
        // The new game is written back at once.
        Assert.Equal(0, load().nextLevel);
    }
}
