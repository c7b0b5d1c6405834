using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// Thieves walking out of their SpawnThiefPlace with their loot, the animal thief's dragged
/// animal, the birds of FlyBirdSpawn, the pig. Scenes are not written: the places are put under the
/// level stand-in, as a location scene holds them.
public class ThiefTests
{
    static T place<T>(float x, float y) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.parent = Level.S.transform;
        go.transform.localPosition = new Vector3(x, y, 5);
        return go.AddComponent<T>();
    }

    static SpawnThiefPlace thieves(float x, float y, string prefab)
    {
        SpawnThiefPlace p = place<SpawnThiefPlace>(x, y);
        p.prefabs = new[] { ((GameObject)Resources.Load(prefab)).GetComponent<Actor>() };
        p.respawnTime = new Vector2(1, 1);
        return p;
    }

    static FlyBirdSpawn birds()
    {
        FlyBirdSpawn s = place<FlyBirdSpawn>(512, 720);
        s.birdPrefab = ((GameObject)Resources.Load("animals/flyingBird")).GetComponent<FlyingBird>();
        s.spawnSizeY = 0;
        s.respawnTimeMin = s.respawnTimeMax = 0.5f;
        return s;
    }

    static T find<T>() where T : Component
    {
        return Level.S.GetComponentInChildren<T>();
    }

    // The points paid from now on, one entry per payment.
    static List<int> points()
    {
        var paid = new List<int>();
        int score = Level.S.scoreCount;
        Level.S.OnScoresChanged += s => { paid.Add(s - score); score = s; };
        return paid;
    }

    /// The bag thief, shot, loses hat and bag, the pig falls out of the bag, the thief runs off;
    /// the pig, shot, runs off. The cow walks behind its thief on the rope; shot, the thief lets go
    /// and both run off. A bird flies in from the side and falls when shot. Each pays its points at its
    /// end (level 3 pays x1.1; the cow, let go, none).
    [Fact]
    public void thievesAnimalsAndBirds()
    {
        UnityEngine.Random.seed = 5;
        Boot.toLevel(3);
        thieves(560, 180, "thieves/bagThief").stopOnPistol = true;
        BagThief thief = null;
        Assert.True(Boot.until(() => (thief = find<BagThief>()) != null, 10));
        Host.frames(10);
        Assert.Equal(Actor.Anim.walk, thief.State);
        Assert.True(thief.transform.localPosition.x > 580);
        MeshRenderer hat = thief.hat.GetComponent<MeshRenderer>(), bag = thief.bag.GetComponent<MeshRenderer>();
        Assert.False(hat.enabled || bag.enabled);

        Boot.shoot(thief);
        Assert.True(hat.enabled && bag.enabled);
        Assert.Same(Level.S.ActorRoot.transform, bag.transform.parent);
        Pig pig = find<Pig>();
        Assert.Equal(Actor.Anim.idle, pig.State);
        Assert.True(Boot.until(() => thief.State == Actor.Anim.run, 10));
        List<int> paid = points();
        Boot.shoot(pig);
        Assert.Equal(Actor.Anim.run, pig.State);
        Assert.True(Boot.until(() => thief == null && pig == null && bag == null, 10));
        Assert.Equal(new[] { 165, 55 }, paid);
        paid.Clear();

        thieves(200, 180, "thieves/cowThief");
        AnimalThief dragger = null;
        DraggedCow cow = null;
        Assert.True(Boot.until(() => (dragger = find<AnimalThief>()) != null && (cow = find<DraggedCow>()) != null, 10));
        // The cow keeps its rope point at the rope's end (within the frame it starts later) and the
        // thief's pace; the rope points at it.
        Host.frames(5);
        float gap = cow.transform.localPosition.x - dragger.transform.localPosition.x;
        Assert.InRange(gap, -213.1f, -210);
        Host.frames(15);
        Assert.Equal(Actor.Anim.walk, cow.State);
        Assert.Equal(gap, cow.transform.localPosition.x - dragger.transform.localPosition.x, 3);
        Assert.InRange(dragger.rope.transform.rotation.eulerAngles.z, 172.5f, 173.5f);
        Boot.shoot(cow);
        Assert.False(dragger.rope.GetComponent<MeshRenderer>().enabled);
        Assert.True(cow.MirrorX);
        Assert.Equal(Actor.Anim.run, cow.State);
        Assert.True(Boot.until(() => dragger == null && cow == null, 10));
        Assert.Equal(new[] { 0, 220 }, paid);
        paid.Clear();

        birds();
        FlyingBird bird = null;
        Assert.True(Boot.until(() => (bird = find<FlyingBird>()) != null && Mathf.Abs(bird.transform.localPosition.x - 512) < 200, 10));
        Boot.shoot(bird);
        Assert.Equal(Actor.Anim.death, bird.State);
        Assert.True(Boot.until(() => bird == null, 10));
        Assert.Equal(new[] { 110 }, paid);
        Assert.True(Boot.until(() => find<FlyingBird>() != null, 10));
    }

    /// The thief's death group follows the level's weapon: with the pistol the hat is knocked off, the
    /// thief is hit and runs off; with the rifle only hit_rifle, then gone. The chicken thief drops his
    /// chicken, which is hit and runs off. A place with stopOnPistol sends no more thieves after a
    /// pistol kill, any other weapon starts its respawn time.
    [Theory]
    [InlineData(3, true)]
    [InlineData(9, false)]
    public void thiefTakesTheShotByTheLevelsWeapon(int level, bool pistol)
    {
        UnityEngine.Random.seed = 5;
        Boot.toLevel(level);
        thieves(560, 180, "thieves/chickenThief").stopOnPistol = true;
        ChickenThief thief = null;
        Assert.True(Boot.until(() => (thief = find<ChickenThief>()) != null, 10));
        Host.frames(5);
        MeshRenderer hat = thief.hat.GetComponent<MeshRenderer>();
        var states = new List<Actor.Anim>();
        thief.OnAnimationStart += states.Add;

        Boot.shoot(thief);
        Assert.Equal(pistol, hat.enabled);
        Loc1Bird chicken = find<Loc1Bird>();
        Assert.Equal(Actor.Anim.hit, chicken.State);
        Assert.True(Boot.until(() => chicken.State == Actor.Anim.run, 10));
        Assert.True(Boot.until(() => thief == null && chicken == null, 10));
        Assert.Equal(pistol ? new[] { Actor.Anim.hit, Actor.Anim.run } : new[] { Actor.Anim.hit_rifle }, states);
        Host.frames(45);
        Assert.Equal(!pistol, find<ChickenThief>() != null);
    }

    /// Nobody shoots: the horse thief walks off the right edge with his horse, the bird crosses the
    /// screen to the far edge (from the left here, from the right in the test above); no points, and
    /// the place and the spawner send the next ones.
    [Fact]
    public void unshotThiefAndBirdLeaveWithoutPoints()
    {
        UnityEngine.Random.seed = 6;
        Boot.toLevel(3);
        thieves(700, 180, "thieves/horseThief");
        birds();
        AnimalThief thief = null;
        DraggedHorse horse = null;
        FlyingBird bird = null;
        Assert.True(Boot.until(() => (thief = find<AnimalThief>()) != null && (horse = find<DraggedHorse>()) != null
            && (bird = find<FlyingBird>()) != null, 10));
        bool fromLeft = bird.MirrorX;
        float thiefX = 0, birdX = 0;
        Assert.True(Boot.until(() => {
            if (thief != null) thiefX = thief.transform.localPosition.x;
            if (bird != null) birdX = bird.transform.localPosition.x;
            return thief == null && horse == null && bird == null;
        }, 10));
        Assert.True(thiefX > 1024);
        Assert.True(fromLeft ? birdX > 1024 : birdX < 0);
        Assert.Equal(0, Level.S.scoreCount);
        Assert.True(Boot.until(() => find<AnimalThief>() != null && find<FlyingBird>() != null, 2));
    }
}
