using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core;
using UnityEngine;
using Xunit;

/// Cheer and laugh modes, the NPCs, night mode; the scene objects a level would hold are
/// added to the host's level stand-in.
public class SpecialPlayTests
{
    static SpawnPlace[] places()
    {
        return Level.S.GetComponentsInChildren<SpawnPlace>();
    }

    static GameObject put(GameObject go, float x, float y)
    {
        go.transform.parent = Level.S.transform;
        go.transform.localPosition = new Vector3(x, y, 5);
        return go;
    }

    static List<string> events(tk2dSpriteAnimator animator)
    {
        var list = new List<string>();
        animator.AnimationEventTriggered += (a, c, f) => list.Add(c.frames[f].eventInfo);
        return list;
    }

    /// Cheer (addCheerBandit, as the bush and candle jokes call it) and laugh (the hero's kaka
    /// clip) add temporary bandits that cheer or laugh with the others, then leave at these places
    /// without a window animator, with no points, no dead-bandit count and no cost to the budget.
    [Theory]
    [InlineData(true, 3)]
    [InlineData(false, 2)]
    public void cheerAndLaughAddTemporaryBandits(bool cheer, int extras)
    {
        Level.State state = cheer ? Level.State.cheer : Level.State.laugh;
        AIController.AIMode mode = cheer ? AIController.AIMode.cheer : AIController.AIMode.laugh;
        UnityEngine.Random.seed = 3;
        Boot.toLevel(4);
        Assert.True(Boot.until(() => Level.S.activeSpawns == 1, 10));
        FieldInfo budget = typeof(Level).GetField("_banditsSpawnLeft", BindingFlags.NonPublic | BindingFlags.Instance);
        object left = budget.GetValue(Level.S);
        var temps = new List<Actor>();
        int tempsDead = 0;
        Level.S.OnBanditDead += a => tempsDead += temps.Contains(a) ? 1 : 0;

        if (cheer)
            Level.S.addCheerBandit(4, 1.5f);
        else
            Level.S.playerHero.doKakaAnim();
        Assert.Equal(state, Level.S.LevelState);
        temps.AddRange(places().Where(p => p.isTemporary && p.CurrentActor != null).Select(p => p.CurrentActor));
        Assert.Equal(extras, temps.Count);
        Assert.Equal(left, budget.GetValue(Level.S));

        var joined = new HashSet<Actor>();
        Assert.True(Boot.until(() => {
            joined.UnionWith(temps.Where(a => a.AIMode == mode));
            return Level.S.LevelState == Level.State.play;
        }, 10));
        Assert.Equal(extras, joined.Count);
        Assert.True(Boot.until(() => !places().Any(p => p.isTemporary && p.CurrentActor != null), 10));
        Assert.Equal(0, tempsDead);
        Assert.Equal(0, Level.S.scoreCount);
    }

    /// With its probability at 100 (the tutorial's override) the next spawn that fits is the
    /// NPC; shot, it fires back at the hero (the lady also drops his pants), then leaves.
    [Theory]
    [InlineData("lady")]
    [InlineData("apache")]
    [InlineData("apacheHalf")]
    public void npcSpawnsAndShootsBackWhenShot(string npc)
    {
        UnityEngine.Random.seed = 1;
        Boot.toLevel(2);
        SpawnPlace place = null;
        Assert.True(Boot.until(() => {
            if (npc == "lady")
                Level.S.ladyProbabilityNext = 100;
            else
                Level.S.apacheProbabilityNext = 100;
            return (place = places().FirstOrDefault(p => p.ActorVisible && p.CurrentActor.name == npc)) != null;
        }, 30));
        Actor actor = place.CurrentActor;
        List<string> npcEvents = events(actor.Animator);
        List<string> heroEvents = events(Level.S.playerHero.GetComponentInChildren<tk2dSpriteAnimator>());

        Boot.tap(actor);
        Assert.True(Boot.until(() => place.CurrentActor != actor, 10));
        Assert.Contains("fire", npcEvents);
        Assert.Equal(npc == "lady", heroEvents.Contains("sHeroPantsDown"));
    }

    /// Level index 1: the lady shot while her hint shows fires back once it hides.
    [Fact]
    public void ladyShotDuringHerHintFiresOnceItHides()
    {
        UnityEngine.Random.seed = 1;
        Boot.toLevel(1);
        Assert.True(Level.S.tutorial.tryStartStage(GameData.Player.TutorialStage.lv2_ladyAppear));
        SpawnPlace place = null;
        Assert.True(Boot.until(() => {
            Level.S.ladyProbabilityNext = 100;
            return (place = places().FirstOrDefault(p => p.ActorVisible && p.CurrentActor.name == "lady")) != null;
        }, 30));
        Actor lady = place.CurrentActor;
        List<string> heroEvents = events(Level.S.playerHero.GetComponentInChildren<tk2dSpriteAnimator>());
        Assert.True(TutorialPanel.S.tutorialVisible);
        Boot.tap(lady);
        Assert.True(Boot.until(() => place.CurrentActor != lady, 15));
        Assert.Contains("sHeroPantsDown", heroEvents);
    }

    /// The location 4 apache stands in the scene; shot, he fires back and goes on idling.
    [Fact]
    public void loc4ApacheShootsBackAndStays()
    {
        Boot.toLevel(6);
        Actor apache = Boot.put("actors/loc4Apache", 512, 300).GetComponent<Actor>();
        Host.frames(2);
        List<string> fired = events(apache.Animator);
        Boot.tap(apache);
        Assert.True(Boot.until(() => fired.Contains("fire"), 2));
        Assert.True(Boot.until(() => apache.AIMode == AIController.AIMode.normal, 2));
        Assert.True(apache.ActorVisible);
    }

    /// The clock joke: its hint shows at level index 2; a pistol shot winds the clock to night
    /// (colour correction and night-only objects on, the night joke opened), the next one to day.
    [Fact]
    public void clockShotSwitchesNightAndDay()
    {
        Boot.toLevel(2);
        GameObject clock = Boot.put("props/nightClocks", 512, 420);
        GameObject lamp = put(new GameObject("lamp"), 100, 600);
        lamp.AddComponent<NightModeEnable>();
        GameObject sign = put(new GameObject("sign"), 900, 600);
        sign.AddComponent<NightModeEnable>().nightModeEnabled = false;
        var tint = Camera.main.GetComponent<ttColorCorrectionTinted>();
        Assert.True(Boot.until(() => TutorialPanel.S.tutorialVisible, 5));
        Assert.False(lamp.activeSelf);
        Assert.True(sign.activeSelf);

        Boot.tap(clock.transform);
        Assert.True(Boot.until(() => Level.S.IsNight, 1));
        Assert.True(GameManager.S.player.isCompleted(GameData.Player.TutorialStage.lv3_clocks));
        Assert.True(tint.enabled);
        Assert.True(lamp.activeSelf);
        Assert.False(sign.activeSelf);
        Assert.Contains(GameConstants.JokeName.loc2_night, Level.S.openedJokes);

        Host.frames(15);
        Boot.tap(clock.transform);
        Assert.True(Boot.until(() => !Level.S.IsNight, 1));
        Assert.False(tint.enabled);
        Assert.False(lamp.activeSelf);
        Assert.True(sign.activeSelf);
    }

    /// Level indexes 11 and 15 start at night (the tutorial manager sets it), others by day; a rifle
    /// shot flips the clock's time at once and breaks it.
    [Theory]
    [InlineData(10, false)]
    [InlineData(11, true)]
    [InlineData(15, true)]
    public void nightLevelsAndRifleShotAtClock(int level, bool night)
    {
        Boot.toLevel(level);
        Assert.Equal(night, Level.S.IsNight);
        Assert.Equal(night, Camera.main.GetComponent<ttColorCorrectionTinted>().enabled);
        GameObject clock = Boot.put("props/nightClocks", 512, 420);
        Host.frames(2);
        Boot.tap(clock.transform);
        Assert.Equal(!night, Level.S.IsNight);
        Assert.False(clock.GetComponent<Collider>().enabled);
    }
}
