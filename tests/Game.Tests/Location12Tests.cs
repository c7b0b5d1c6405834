using System.Linq;
using Core;
using GameData;
using UnityEngine;
using Xunit;
using Joke = Core.GameConstants.JokeName;

/// Locations 1 and 2: the joke objects a location scene holds are put under the level stand-in
/// and shot with the weapon of a pistol level and of a rifle level; each reacts by its weapon branch
/// and opens its joke, which the end of the level counts into the secrets percent.
public class Location12Tests
{
    // Degrees turned over n frames.
    static float turn(Component c, int n)
    {
        float a = c.transform.localRotation.eulerAngles.z;
        Host.frames(n);
        return (c.transform.localRotation.eulerAngles.z - a + 360) % 360;
    }

    // Ends the level and checks the secrets percent that EndGame counts up to: each joke of a weapon
    // is 0.6 / 48 of it.
    static void endWithSecrets(Weapon weapon, params Joke[] jokes)
    {
        Assert.Equal(jokes.OrderBy(j => j), Level.S.openedJokes.OrderBy(j => j));
        Level.S.winLevel();
        Host.run("wait 3");
        Player player = GameManager.S.player;
        Assert.Equal(jokes.OrderBy(j => j), player.openedJokes(weapon).OrderBy(j => j));
        float percent = jokes.Length * 0.6f / 48;
        Assert.Equal(percent, player.calculateJokePercent(), 4);
        Assert.Equal(Mathf.CeilToInt(player.calculateJokePercent() * 100), GameManager.S.windowManager.GetTopWindowAs<Window_EndGame>().txtSecrets.Value);
    }

    /// Windmill (pistol: spins faster; rifle: flies off), water pipe (pistol: the stream grows the bush
    /// and its lemons, a shot at the bush then cheers the bandits and drops a lemon; rifle: the pipes
    /// burst under a rainbow), the barrel (pistol: one stream; rifle: all) calling the drunk bandit,
    /// the bird on the rope (pistol: hit; rifle: blown up).
    [Theory]
    [InlineData(1)] // pistol
    [InlineData(8)] // rifle
    public void location1JokesReactByWeaponAndCountAsSecrets(int level)
    {
        UnityEngine.Random.seed = 5;
        Boot.toLevel(level);
        Weapon weapon = GameManager.S.player.currentWeapon;
        bool pistol = weapon == Weapon.pistol;
        Windmill mill = Boot.put("loc1/windmill", 120, 650).GetComponent<Windmill>();
        Waterpipe pipe = Boot.put("loc1/waterpipe", 700, 450).GetComponent<Waterpipe>();
        Loc1AlkPlace alk = Boot.put("loc1/alkPlace", 250, 420).GetComponent<Loc1AlkPlace>();
        Loc1Bird bird = Boot.put("loc1/rope", 350, 620).GetComponent<Loc1Rope>().bird;
        Host.frames(2);

        float spin = turn(mill, 5);
        Boot.shoot(mill);
        if (pistol)
            Assert.True(turn(mill, 5) > 2 * spin);
        else
            Assert.True(Boot.until(() => mill == null, 3));

        Boot.shoot(pipe);
        if (pistol)
        {
            Assert.True(Boot.until(() => pipe.bush.WasPlayed && !pipe.bush.IsPlaying && pipe.bush.GetComponent<Loc1Bush>().lemons.All(l => l.WasPlayed && !l.IsPlaying && l.GetComponent<Renderer>().enabled), 5));
            Boot.shoot(pipe.bush);
            Assert.Equal(Level.State.cheer, Level.S.LevelState);
            Assert.Single(pipe.bush.GetComponent<Loc1Bush>().lemons, l => !l.GetComponent<Collider>().enabled);
        }
        else
        {
            Assert.True(pipe.pipes.WasPlayed && pipe.rainbow.IsPlaying);
            Assert.False(pipe.stream.WasPlayed);
        }

        Boot.shoot(alk);
        Assert.Equal(pistol ? 1 : 2, alk.stream.Count(s => s.GetComponent<tk2dSpriteAnimator>().Playing));
        Assert.True(Boot.until(() => alk.bandit.ActorVisible && alk.bandit.State == (pistol ? Actor.Anim.idle2 : Actor.Anim.action), 5));

        Assert.True(Boot.until(() => bird.ActorVisible && bird.State == Actor.Anim.appear, 20));
        Boot.shoot(bird);
        Assert.Equal(pistol ? Actor.Anim.hit : Actor.Anim.death, bird.State);
        Assert.True(Boot.until(() => bird == null, 2));

        endWithSecrets(weapon, Joke.loc1_windmill, Joke.loc1_waterpipe, Joke.loc1_alk_bandit, Joke.loc1_bird);
    }

    /// Barrels (pistol: the shot barrel's stream grows its bush; rifle: one stream and bush for both,
    /// then the barrels take the shots themselves), the cart (pistol: the wheel breaks at its third hit
    /// and the cart falls with its bandit; rifle: both break and the bandit runs off), the robber, the
    /// lover in the window (shot, the escaping lover jumps out; shot on his way down, he falls and runs).
    [Theory]
    [InlineData(3)] // pistol
    [InlineData(10)] // rifle
    public void location2JokesReactByWeaponAndCountAsSecrets(int level)
    {
        UnityEngine.Random.seed = 5;
        Boot.toLevel(level);
        Weapon weapon = GameManager.S.player.currentWeapon;
        bool pistol = weapon == Weapon.pistol;
        Loc2Barrels barrels = Boot.put("loc2/barrels", 400, 470).GetComponent<Loc2Barrels>();
        Loc2Cart cart = Boot.put("loc2/cart", 700, 420).GetComponent<Loc2Cart>();
        Loc2LoverSpawn lovers = Boot.put("loc2/loverSpawn", 150, 500).GetComponent<Loc2LoverSpawn>();
        Boot.put("loc2/robberPlace", 1000, 200);
        Host.frames(2);

        Boot.shoot(barrels.barrel1);
        Assert.True(Boot.until(() => (pistol ? barrels.bush1 : barrels.bushMulti).WasPlayed, 2));
        Assert.False((pistol ? barrels.bushMulti : barrels.bush1).WasPlayed);
        Assert.False(barrels.bush2.WasPlayed);
        Assert.Equal(!pistol, Boot.until(() => !barrels.barrel1.EnableRedirect, 2));

        CartBandit bandit = cart.bandit;
        for (int i = 0; i < (pistol ? 2 : 0); i++)
        {
            Boot.shoot(cart.wheel);
            Assert.True(cart.enabled && cart.wheel.GetComponent<HitAnimation>().IsPlaying);
        }
        Boot.shoot(cart.wheel);
        Assert.False(cart.enabled || cart.wheel.GetComponent<Collider>().enabled);
        Assert.Equal(pistol, cart.cart.GetComponent<Collider>().enabled);
        if (pistol)
            Assert.False(bandit.ActorVisible || bandit.AIController.enabled);
        else
        {
            Assert.Equal(AIController.AIMode.action, bandit.AIMode);
            Assert.True(Boot.until(() => bandit == null, 5));
        }

        Loc2Robber robber = null;
        Assert.True(Boot.until(() => (robber = EngineHost.liveObjects().Select(g => g.GetComponent<Loc2Robber>()).FirstOrDefault(r => r != null)) != null && robber.IsAlive, 12));
        Boot.shoot(robber);
        Assert.Equal(Actor.Anim.hit, robber.State);

        Assert.True(Boot.until(() => lovers.normalLover.ActorVisible, 25));
        Boot.shoot(lovers.normalLover);
        Loc2LoverEscape escape = lovers.escapeLover;
        Assert.True(Boot.until(() => escape.State == Actor.Anim.walk, 6));
        Host.frames(10);
        Boot.shoot(escape);
        Assert.Equal(Actor.Anim.drop, escape.State);
        Assert.True(Boot.until(() => escape == null, 8));

        endWithSecrets(weapon, Joke.loc2_barrels, Joke.loc2_cart, Joke.loc2_robber, Joke.loc2_lover);
    }
}
