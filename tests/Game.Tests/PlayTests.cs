using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using UnityEngine;
using Xunit;

/// In the host's level stand-in: level start and spawning, shooting and scoring,
/// bandits shooting back, cover and hero mode, reload; and the rules they rest on.
public class PlayTests
{
    // Index 3: pistol, no tutorial stage, 20 bandits, 2 at once, accuracy 19, cover 12, score x1.1.
    const int Lv = 3;

    static void play(int level = Lv)
    {
        // Seeding before the load makes the level's random draws repeat on every run.
        UnityEngine.Random.seed = 3;
        Boot.toLevel(level);
    }

    static T hud<T>(string name) where T : Component
    {
        return Host.find(name, false).GetComponent<T>();
    }

    static int coverPieces()
    {
        // The remaining pieces of both cover items; 6 at Lv, as the cover test counts down from.
        return Level.S.PlayerPlace.item1.RemainItems + Level.S.PlayerPlace.item2.RemainItems;
    }

    [Fact]
    public void levelStartsAfterLoadingAndCountdownThenSpawnsUpToItsMaximum()
    {
        Boot.toMainMenu();
        GameManager.S.player.nextLevel = Lv;
        // Windows are cleared and LoadingGame entered directly, so a frame later Loading is on
        // top, and Game replaces it once the level reaches startupPause.
        GameManager.S.windowManager.popAllWindows();
        GameManager.S.switchState(GameManager.State.LoadingGame);
        Host.frames(1);
        Assert.Equal(WindowManager.Window.Loading, GameManager.S.windowManager.TopWindowId);
        Assert.True(Boot.until(() => Level.S != null && Level.S.LevelState == Level.State.startupPause, 5));
        Assert.Equal(WindowManager.Window.Game, GameManager.S.windowManager.TopWindowId);
        Assert.True(Boot.shown(hud<Transform>("startCloud")));

        int countdown = 0;
        // Counts frames in startupPause, capped at 200 so a stuck state still ends the loop; count
        // times frameTime must be about 3 s, with nothing spawned meanwhile.
        while (Level.S.LevelState == Level.State.startupPause && countdown++ < 200)
            Host.frames(1);
        Assert.InRange(countdown * Host.frameTime, 2.9f, 3.1f);
        Assert.Equal(0, Level.S.activeSpawns);

        int most = 0;
        // Over 30 s the peak of simultaneous spawns must equal maxBanditCount (2 at Lv), and each
        // used place holds its actor at its own position.
        for (int i = 0; i < 30 / Host.frameTime; i++)
        {
            Host.frames(1);
            most = Math.Max(most, Level.S.activeSpawns);
        }
        Assert.Equal(Level.S.ModeData.maxBanditCount, most);
        Assert.All(Level.S.GetComponentsInChildren<SpawnPlace>().Where(p => p.IsUsed),
            p => Assert.Equal(p.transform.position, p.CurrentActor.transform.position));
    }

    // After 70 % of the budget (14 of 20) the next spawn waits five times longer, for 5 % (1).
    [Fact]
    public void spawnsSlowDownAfterSeventyPercentOfTheBudget()
    {
        play();
        var appeared = new List<int>();
        var actors = new HashSet<Actor>();
        int frame = 0;
        Level.S.OnBanditAppear += a => { appeared.Add(frame); actors.Add(a); };
        while (appeared.Count < 17 && frame++ < 3000)
        {
            Host.frames(1);
            // Every visible, living bandit dies each frame, so the at-once limit never holds a
            // spawn back and the gaps show only the spawn delay.
            foreach (Actor a in actors.Where(a => a.ActorVisible && a.IsAlive))
                a.kill();
        }
        // 17 appearances give 16 gaps; gaps[13] lies between the 14th and 15th appearance, the
        // first after 14 of 20, and must take 6 to 14 s while the others take at most 4 s.
        float[] gaps = appeared.Zip(appeared.Skip(1), (a, b) => (b - a) * Host.frameTime).ToArray();
        Assert.Equal(16, gaps.Length);
        Assert.InRange(gaps[13], 6f, 14f);
        Assert.All(gaps.Where((g, i) => i != 13), g => Assert.InRange(g, 0f, 4f));
    }

    [Theory]
    [InlineData(Lv, 6)]
    [InlineData(9, 2)]
    public void tapFiresTheLevelsWeaponAtWhatIsUnderIt(int level, int rounds)
    {
        play(level);
        Actor bandit = null;
        // The ?? keeps the first bandit, so later appearances don't replace it.
        Level.S.OnBanditAppear += a => bandit = bandit ?? a;
        Assert.True(Boot.until(() => bandit != null && bandit.ActorVisible, 5));
        // Lv holds 6 rounds and level 9 holds 2; a tap spends one and puts the bandit in death
        // mode at once, while IsDead follows within 2 s.
        Assert.Equal(rounds, Level.S.playerHero.CurrentRounds);
        Boot.tap(bandit);
        Assert.Equal(rounds - 1, Level.S.playerHero.CurrentRounds);
        Assert.Equal(AIController.AIMode.death, bandit.AIController.Mode);
        Assert.True(Boot.until(() => bandit.IsDead, 2));
        Assert.True(Level.S.scoreCount > 0);

        Host.run("tap sitdown");
        Assert.Equal(rounds, Level.S.playerHero.CurrentRounds);

        Func<string, int> count = name => EngineHost.liveObjects().Count(g => g.name == name && g.activeInHierarchy);
        // A backdrop tap leaves one bulletHole; a press on the ground makes a ricochetGround in
        // the press frame, and after the release two rounds are spent in all, sitting down having
        // refilled the first.
        Boot.tap(Host.find("backdrop", true).transform);
        Assert.Equal(1, count("bulletHole"));
        Vector3 ground = new Vector3(100, 100, 0);   // the ground, left of the sit-down area
        EngineHost.setPointer(ground, true);
        Host.frames(1);
        Assert.Equal(1, count("ricochetGround"));
        EngineHost.setPointer(ground, false);
        Host.frames(1);
        Assert.Equal(rounds - 2, Level.S.playerHero.CurrentRounds);
    }

    // The score is the actor's points times the band of its alive time (to its death) and the level's multiplier.
    [Theory]
    [InlineData(3, 220)]    // under 1 s: x2
    [InlineData(20, 165)]   // under 1.5 s: x1.5
    [InlineData(40, 110)]   // later: x1
    public void killScoresByHowFastTimesTheLevelMultiplier(int framesBeforeShot, int score)
    {
        play();
        Actor bandit = null;
        Level.S.OnBanditAppear += a => bandit = bandit ?? a;
        Assert.True(Boot.until(() => bandit != null, 5));
        // The bandit is worth 100: 220 = 100 × 2 × 1.1 and 165 = 100 × 1.5 × 1.1.
        Host.frames(framesBeforeShot);
        Boot.tap(bandit);
        Assert.True(Boot.until(() => bandit.IsDead, 2));
        Assert.Equal(score, Level.S.scoreCount);
        Assert.Equal(score, hud<TextNumView>("txtScores").Value);
    }

    [Fact]
    public void banditsShootBackUntilTheHeroDiesAndTheLevelIsLost()
    {
        play();
        // Hit points start at 5; the first hit brings them and txtLife to 4, and at 0 the level
        // goes to playerDeath, then endGame as a loss.
        Assert.True(Boot.until(() => Level.S.hitPoints < 5, 200));
        Assert.Equal(4, Level.S.hitPoints);
        Assert.Equal(4, hud<TextNumView>("txtLife").Value);
        Assert.True(Boot.until(() => Level.S.hitPoints == 0, 400));
        Assert.Equal(Level.State.playerDeath, Level.S.LevelState);
        Assert.False(Level.S.playerHero.IsAlive);
        Assert.True(Boot.until(() => Level.S.LevelState == Level.State.endGame, 20));
        Assert.True(Level.S.IsLose);
    }

    [Theory]
    [InlineData(0f, false)]
    [InlineData(100f, true)]
    public void shotHitsByTheAccuracyRollThenNotForASecond(float accuracy, bool hits)
    {
        play();
        Level.S.allLevelPaused = true;   // no bandits of its own
        GameData.GameModeData mode = Level.S.ModeData;
        // The accuracy is set on the level's mode data and put back in finally, so a failing
        // assertion doesn't leave it changed.
        float old = mode.banditAccuracy;
        mode.banditAccuracy = accuracy;
        try
        {
            // The first attempt follows the roll; attempts at once and 29 frames later are
            // refused, and one 31 frames after the first rolls again. Two hits leave 5 - 2 = 3.
            Assert.Equal(hits, Level.S.hitPlayer(1));
            Assert.False(Level.S.hitPlayer(1));
            Host.frames(29);
            Assert.False(Level.S.hitPlayer(1));
            Host.frames(2);
            Assert.Equal(hits, Level.S.hitPlayer(1));
            Assert.Equal(hits ? 3 : 5, Level.S.hitPoints);
        }
        finally
        {
            mode.banditAccuracy = old;
        }
    }

    [Fact]
    public void coverTakesTheShotsAtASittingHeroThenHeroModeStarts()
    {
        play();
        Host.run("tap sitdown");
        // Sitting, the hero can't be hit, so the shots wear the cover to 0 pieces while hit points
        // stay 5; then hero mode starts with the heroMode data.
        Assert.False(Level.S.playerHero.canHit());
        Assert.True(Boot.until(() => !Level.S.PlayerPlace.IsAlive, 600));
        Assert.Equal(5, Level.S.hitPoints);
        Assert.Equal(0, coverPieces());
        Assert.Equal(Level.State.startHeroMode, Level.S.LevelState);
        Assert.Same(Level.S.Data.heroMode, Level.S.ModeData);
        Host.frames(10);
        Assert.InRange(ttCore.GameTime.deltaTime, 0.001f, 0.005f);   // slow motion
        Assert.True(Boot.shown(hud<Transform>("imgHeroMode")));
        // Tapping sitdown in hero mode stands the hero up; within 3.1 s the level plays again at
        // normal frame time and spawns reach 3 at once.
        Host.run("tap sitdown");
        Assert.True(Level.S.playerHero.canHit());   // stood up for good
        Assert.True(Boot.until(() => Level.S.LevelState == Level.State.play, 3.1f));
        Host.frames(10);
        Assert.Equal(Host.frameTime, ttCore.GameTime.deltaTime, 4);
        Assert.True(Boot.until(() => Level.S.activeSpawns == 3, 30));   // hero-mode tuning
    }

    // heroDefenceHP 12 over 6 pieces: a piece falls every second hit.
    [Fact]
    public void coverLosesAPiecePerShareOfItsHitPoints()
    {
        play();
        Level.S.allLevelPaused = true;
        Host.run("tap sitdown");
        // With true, hitPlayer only wears the cover and returns false: hit 1 leaves 6 - 0 = 6
        // pieces, hit 2 leaves 5, hit 12 leaves 0.
        for (int hit = 1; hit <= 12; hit++)
        {
            Assert.False(Level.S.hitPlayer(1, true));
            Assert.Equal(6 - hit / 2, coverPieces());
        }
        Assert.False(Level.S.PlayerPlace.IsAlive);
        Assert.Equal(5, Level.S.hitPoints);
    }

    [Fact]
    public void emptyGunClicksUntilSittingDownReloads()
    {
        play();
        Transform backdrop = Host.find("backdrop", true).transform;
        // Six taps empty the pistol; the HUD shows 0 and the reload hint.
        for (int i = 0; i < 6; i++)
            Boot.tap(backdrop);
        Assert.Equal(0, Level.S.playerHero.CurrentRounds);
        Assert.Equal(0, hud<TextNumView>("txtBullets").Value);
        Assert.True(Boot.shown(hud<Transform>("imgReloadPistol")));

        Vector3 p = Host.screenPoint(backdrop.gameObject);
        // A press with no rounds plays the empty-gun sound and spends nothing; sitting down
        // refills all 6 and hides the hint.
        EngineHost.setPointer(p, true);
        Host.frames(1);
        Assert.Equal(GameManager.S.prefabs.sHeroEmpty, GameManager.S.prefabs.audio.lastOneShot);
        EngineHost.setPointer(p, false);
        Host.frames(1);
        Assert.Equal(0, Level.S.playerHero.CurrentRounds);

        Host.run("tap sitdown");
        Assert.Equal(6, Level.S.playerHero.CurrentRounds);
        Assert.Equal(6, hud<TextNumView>("txtBullets").Value);
        Assert.False(Boot.shown(hud<Transform>("imgReloadPistol")));
    }

    // A mode change waits until the running task agrees to stop: opening the window does not.
    [Fact]
    public void killDuringTheWindowOpeningWaitsForTheWindow()
    {
        play();
        Level.S.allLevelPaused = true;
        // place5 spawns with the level paused; three frames later its bandit isn't visible yet, so
        // its window is still opening.
        SpawnPlace place = Host.find("place5", false).GetComponent<SpawnPlace>();
        Level.S.forceBanditSpawn(place);
        Host.frames(3);
        Actor bandit = place.CurrentActor;
        Assert.False(bandit.ActorVisible);
        // kill makes the bandit dead at once, but its mode stays normal until the opening task
        // lets go; death follows within 1 s and the place is freed within 2 s.
        bandit.kill();
        Assert.Equal(AIController.AIMode.normal, bandit.AIController.Mode);
        Assert.False(bandit.IsAlive);
        Assert.True(Boot.until(() => bandit.AIController.Mode == AIController.AIMode.death, 1));
        Assert.True(Boot.until(() => Level.S.activeSpawns == 0, 2));
    }
}
