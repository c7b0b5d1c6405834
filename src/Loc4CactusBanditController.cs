/*
 * Starts hidden in idle2 for a random 11 to 15 seconds (startup range plus STARTUP_PAUSE). The
 * bandit then appears, anchors, waits, fires, waits again, hides and waits out of sight. The wound
 * group names Task_Anchor, which sits just after the appear step. onShoot always takes one life
 * from the player.
 */
using AI;
using Core;
using UnityEngine;

internal class Loc4CactusBanditController : AIController
{
    public float startupTimeMin = 8f;
    public float startupTimeMax = 12f;
    /// <summary>
    /// The visible range is drawn twice, once before the shot and once after it, so with the
    /// defaults he stays visible for 20 to 40 seconds in total.
    /// </summary>
    public float visibleTimeMin = 10f;
    public float visibleTimeMax = 20f;
    public float invisibleTimeMin = 10f;
    public float invisibleTimeMax = 20f;

    public override bool IsHalfSpawn
    {
        get
        {
            return false;
        }
    }

    protected override void _init(ref TaskGroup[] root)
    {
        root[(int)AIMode.normal] = new TaskGroup()
            .add(new Task_Set(Actor.Anim.idle2))
            .add(new Task_Wait(startupTimeMin + GameConstants.STARTUP_PAUSE, startupTimeMax + GameConstants.STARTUP_PAUSE, false, true, false))
            .add(new Task_WaitEnd(Actor.Anim.appear))
            .add(new Task_Anchor())
            .add(new Task_Wait(visibleTimeMin, visibleTimeMax))
            .add(new Task_Fire())
            .add(new Task_Wait(visibleTimeMin, visibleTimeMax))
            .add(new Task_WaitEnd(Actor.Anim.hide))
            .add(new Task_Wait(invisibleTimeMin, invisibleTimeMax, false, false, false));

        root[(int)AIMode.wound] = new TaskGroup(AIMode.normal, typeof(Task_Anchor))
            .add(new Task_WaitEnd(Actor.Anim.wound));

        // Built with the TaskGroup.death helper and a Task_Hit, not with a chain of add calls.
        root[(int)AIMode.death] = TaskGroup.death(new Task_Hit());
    }

    public override void onShoot()
    {
        Level.S.hitPlayer(1);
    }
}
