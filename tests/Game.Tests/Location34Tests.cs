using System.Collections.Generic;
using System.Linq;
using GameData;
using UnityEngine;
using Xunit;
using Joke = Core.GameConstants.JokeName;

/// Locations 3 and 4: the joke objects a location scene holds are put under the level
/// stand-in and shot with the level's weapon through taps; each opens its joke, which the level's end
/// hands to the player and the secrets percent counts.
public class Location34Tests
{
    static void start(int level, Weapon weapon)
    {
        UnityEngine.Random.seed = 5;
        Boot.toLevel(level);
        Assert.Equal(weapon, GameManager.S.player.currentWeapon);
    }

    // The level is won: its jokes go to the player under the weapon; 24 jokes per weapon make 60 %.
    static void endLevel(Weapon weapon, params Joke[] jokes)
    {
        Assert.Equal(jokes.OrderBy(j => j), Level.S.openedJokes.OrderBy(j => j));
        Level.S.winLevel();
        Host.frames(2);
        Player player = GameManager.S.player;
        Assert.Equal(jokes.OrderBy(j => j), player.openedJokes(weapon).OrderBy(j => j));
        Assert.Equal(jokes.Length / 48f * 0.6f, player.calculateJokePercent(), 4);
    }

    /// Location 3: the candles go out one by one under the pistol (each brings cheering bandits), all at
    /// once under the rifle, whose second shot drops the chandelier (under the pistol the crocodile's
    /// action does); the elk is wounded by a pistol shot and killed by the second or by a rifle shot,
    /// and its hit clip sends the running elk along its path; the owl only opens its joke.
    [Theory]
    [InlineData(5, true)]
    [InlineData(12, false)]
    public void location3JokesReactToTheirWeapons(int level, bool pistol)
    {
        Weapon weapon = pistol ? Weapon.pistol : Weapon.rifle;
        start(level, weapon);
        Loc3Candles candles = Boot.put("loc3/candles", 200, 690).GetComponent<Loc3Candles>();
        Loc3CandleLight[] lights = candles.GetComponentsInChildren<Loc3CandleLight>();
        bool fallen = false;
        candles.GetComponent<Destructable>().OnDestroy += d => { fallen = true; return false; };
        Loc3Crock croc = Boot.put("loc3/crocodile", 680, 710).GetComponent<Loc3Crock>();
        if (pistol)
            croc.candles = candles;
        Loc3ElkPlace elk = Boot.put("loc3/elk", 880, 440).GetComponent<Loc3ElkPlace>();
        Loc3Elk runner = elk.spawn.elk;
        Actor owl = Boot.put("loc3/owl", 60, 660).GetComponent<Actor>();
        Host.frames(2);
        Assert.Equal(!pistol, candles.GetComponent<Collider>().enabled);
        Assert.All(lights, l => Assert.Equal(pistol, l.GetComponent<Collider>().enabled));

        if (pistol)
        {
            Boot.shoot(lights[0]);
            Assert.True(Boot.until(() => Level.S.LevelState == Level.State.cheer, 2));
            Assert.False(lights[0].GetComponent<Renderer>().enabled);
            Assert.True(lights[1].GetComponent<Renderer>().enabled);
        }
        else
        {
            Boot.shoot(candles);
            Assert.True(Boot.until(() => lights.All(l => !l.GetComponent<Renderer>().enabled), 2));
            Assert.False(fallen);
            Boot.shoot(candles);
        }
        Boot.shoot(croc);
        Assert.True(Boot.until(() => fallen, 4));
        Assert.Equal(590, candles.transform.localPosition.y, 1);

        Assert.False(runner.ActorVisible);
        Boot.shoot(elk);
        if (pistol)
        {
            Assert.Equal(AIController.AIMode.wound, elk.AIMode);
            Boot.shoot(elk);
        }
        Assert.Equal(AIController.AIMode.death, elk.AIMode);
        Assert.True(Boot.until(() => runner.ActorVisible, 2));
        float x = runner.transform.position.x;
        Assert.True(Boot.until(() => runner.transform.position.x != x, 200 / 30f));

        Boot.shoot(owl);
        endLevel(weapon, Joke.loc3_candles, Joke.loc3_crocodile, Joke.loc3_elk, Joke.loc3_owl);
    }

    /// Location 4: the wanted poster and the bizons play their wound when shot (the poster's pistol hit
    /// also completes its hint); the griffin plays it when the bandit at its rear place dies, and is
    /// killed by a shot, as the cactus bandit is; the TNT bandit appears to light his fuse and can be
    /// shot meanwhile; the bandit in the breakable cactus runs off when the cover is gone (two pistol
    /// shots, one rifle shot), with the open clip of the weapon.
    [Theory]
    [InlineData(7, true)]
    [InlineData(14, false)]
    public void location4JokesReactToTheirWeapons(int level, bool pistol)
    {
        Weapon weapon = pistol ? Weapon.pistol : Weapon.rifle;
        start(level, weapon);
        SpawnPlace rear = null;
        Assert.True(Boot.until(() => (rear = Level.S.GetComponentsInChildren<SpawnPlace>().FirstOrDefault(p => p.ActorVisible)) != null, 20));
        Actor griffin = Boot.put("loc4/griffin", 50, 380).GetComponent<Actor>();
        griffin.GetComponent<Loc4GriffinController>().RearPlace = rear;
        Actor wanted = Boot.put("loc4/wanted", 60, 560).GetComponent<Actor>();
        Actor bizons = Boot.put("loc4/bizons", 300, 715).GetComponent<Actor>();
        Actor cactus2 = Boot.put("loc4/cactusBandit", 960, 440).GetComponent<Actor>();
        Actor tnt = Boot.put("loc4/tntBandit", 700, 720).GetComponent<Actor>();
        DestructableRoot cover = Boot.put("loc4/cactus", 850, 700).GetComponent<DestructableRoot>();
        Actor bandit = cover.GetComponentInChildren<CactusBandit>();
        var banditClips = new List<Actor.Anim>();
        bandit.OnAnimationStart += a => banditClips.Add(a);
        Host.frames(2);

        Actor rearBandit = rear.CurrentActor;
        for (int i = 0; i < 300 && griffin.AIMode != AIController.AIMode.action; i++)
        {
            if (rear.CurrentActor == rearBandit && rear.ActorVisible)
                Boot.shoot(rearBandit);
            else
                Host.frames(1);
        }
        Assert.Equal(Actor.Anim.wound, griffin.State);
        Boot.shoot(griffin);
        Assert.True(Boot.until(() => griffin == null, 2));

        Boot.shoot(wanted);
        Boot.shoot(bizons);
        Assert.Equal(AIController.AIMode.wound, wanted.AIMode);
        Assert.Equal(AIController.AIMode.wound, bizons.AIMode);
        Assert.Equal(pistol, GameManager.S.player.isCompleted(Player.TutorialStage.lv7_wanted));
        Boot.shoot(cactus2);
        Assert.True(Boot.until(() => cactus2 == null, 2));

        Assert.True(Boot.until(() => tnt.State == Actor.Anim.action, 2));
        Assert.True(tnt.ActorVisible);
        Boot.shoot(tnt);
        Assert.True(Boot.until(() => tnt == null, 1));

        int shots = 0;
        for (; shots < 3 && cover.RemainItems > 0; shots++)
            Boot.shoot(cover.GetComponentsInChildren<Destructable>().First(d => d.GetComponent<Collider>().enabled));
        Assert.Equal(pistol ? 2 : 1, shots);
        Assert.True(Boot.until(() => bandit == null, 5));
        Assert.Contains(pistol ? Actor.Anim.open_pistol : Actor.Anim.open_rifle, banditClips);
        Assert.Contains(Actor.Anim.run, banditClips);

        endLevel(weapon, Joke.loc4_griffin, Joke.loc4_wanted, Joke.loc4_bizons, Joke.loc4_cactus2_joke);
    }
}
