using System.IO;
using GameData;
using Xunit;

/// Job 9: progress and settings survive a restart; an old or damaged file starts a new game.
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

    [Theory]
    [InlineData(new byte[] { 6, 0, 0, 0, 0, 3, 0, 0, 0 })]     // version 6, older than the oldest read
    [InlineData(new byte[] { 7, 0, 0, 0, 0, 3, 0, 0, 0, 20 })]  // version 7, cut short
    public void oldOrDamagedFileStartsNewGame(byte[] file)
    {
        string dir = Boot.engine();
        File.WriteAllBytes(Path.Combine(dir, "player.info"), file);
        Player p = load();
        Assert.Equal(0, p.nextLevel);
        Assert.True(p.isNewGame);
        Assert.False(p.hasLevel(1));
        // The new game is written back at once.
        Assert.Equal(0, load().nextLevel);
    }
}
