/*
 * Checks with xUnit tests how the game clock handles pausing and time-scale ramps, and how the
 * multi-object pool tracks the copies it hands out. Each test first calls Boot.engine, and the
 * clock tests call EngineHost.step and then GameTime.updateTimeScale before reading deltaTime.
 * GameTime is static and shared, so the clock tests set gamePaused and the scale themselves before
 * they start.
 */
using ttCore;
using UnityEngine;
using Xunit;

/// The rules of the game clock and the actor pool that the play jobs rest on.
public class TtCoreTests
{
    [Fact]
    public void pauseRaisesEventsAndStopsGameTime()
    {
        Boot.engine();
        GameTime.gamePaused = false;
        int raised = 0;
        System.Action<bool> count = p => raised++;
        GameTime.OnGamePaused += count;
        GameTime.gamePaused = true;
        // The expected count of 2 covers these two sets and the unpause below, because the handler
        // is removed only after the unpause.
        GameTime.gamePaused = true;
        EngineHost.step(0.1f);
        GameTime.updateTimeScale();
        Assert.Equal(0f, GameTime.deltaTime);
        // While paused, only the unscaled delta keeps the full 0.1 step.
        Assert.Equal(0.1f, GameTime.deltaTimeUnscaled, 4);
        GameTime.gamePaused = false;
        GameTime.OnGamePaused -= count;
        Assert.Equal(2, raised);
    }

    [Fact]
    public void timeScaleRampsAtItsSpeed()
    {
        Boot.engine();
        GameTime.gamePaused = false;
        GameTime.setTimeScale(1);
        // The ramp heads for 0.1 at speed 5, so one 0.1 step moves the scale from 1 to 0.5 and
        // gives a deltaTime of 0.5 * 0.1.
        GameTime.setTimeScale(0.1f, 5);
        EngineHost.step(0.1f);
        GameTime.updateTimeScale();
        Assert.Equal(0.05f, GameTime.deltaTime, 4);   // 1 - 5 * 0.1 = 0.5
        EngineHost.step(0.1f);
        GameTime.updateTimeScale();
        Assert.Equal(0.01f, GameTime.deltaTime, 4);   // reached 0.1 and held
        // With speed 0, the next update applies scale 1 without another step, so deltaTime equals
        // the 0.1 step again.
        GameTime.setTimeScale(1, 0);
        GameTime.updateTimeScale();
        Assert.Equal(0.1f, GameTime.deltaTime, 4);
    }

    [Fact]
    public void poolCountsOnlyCopiesInUse()
    {
        Boot.engine();
        var prefab = new GameObject("prefab");
        var pool = new MultiObjectPool(new GameObject("root"), 2);
        pool.reserve(prefab, 1);
        // Reserved copies are not counted until they are locked.
        Assert.Equal(0, pool.getObjectCount(prefab));
        GameObject a = pool.lockObj(prefab);
        GameObject b = pool.lockObj(prefab);
        Assert.NotSame(a, b);
        Assert.True(a.activeSelf);
        Assert.Equal(2, pool.getObjectCount(prefab));
        pool.unlockObj(a);
        Assert.False(a.activeSelf);
        Assert.Equal(1, pool.getObjectCount(prefab));
        // An unlocked copy is handed out again on the next lock.
        Assert.Same(a, pool.lockObj(prefab));
    }
}
