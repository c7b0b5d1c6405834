/*
 * Builds a cart bandit's task groups: after a startup wait, it appears, waits, fires, waits, hides
 * and waits hidden. Every step is added with plain add, so none is wrapped for laugh or cheer
 * interruption. The action group plays sUps and the open animation, runs off and ends with
 * Task_Die.
 */
using UnityEngine;

class BanditCartController: AIController
{
    public AudioClip sUps;
    public float startupTimeMin = 8.0f;
    public float startupTimeMax = 12.0f;

    public BanditCartController()
    {
    }

    public override bool IsHalfSpawn
    {
        get
        {
            return false;
        }
    }

    protected override void _init(ref AI.TaskGroup[] root)
    {
        // waitTutorialEnd is applied to the startup wait, which the cactus bandit does not use;
        // both bounds include STARTUP_PAUSE.
        root[(int)AIMode.normal] = new AI.TaskGroup()
            .add(new AI.Task_Wait(startupTimeMin + Core.GameConstants.STARTUP_PAUSE, startupTimeMax + Core.GameConstants.STARTUP_PAUSE, false, true, false).waitTutorialEnd())
            .add(new AI.Task_WaitEnd(Actor.Anim.appear))
            .add(new AI.Task_BanditWait(false, false))
            .add(new AI.Task_Fire())
            .add(new AI.Task_BanditWait(false, false))
            .add(new AI.Task_WaitEnd(Actor.Anim.hide))
            .add(new AI.Task_BanditHideWait(false, false))
        ;
        root[(int)AIMode.action] = new AI.TaskGroup()
            .add(new AI.Task_PlaySound(sUps))
            .add(new AI.Task_WaitEnd(Actor.Anim.open))
            .add(new AI.Task_Move(Actor.Anim.run))
            .add(new AI.Task_Die())
        ;
        root[(int)AIMode.death] = AI.TaskGroup.death(new AI.Task_Hit());
    }

    #region implemented abstract members of AIController

    public override void onShoot()
    {
        // Each shot passes a fixed 1 to hitPlayer and ignores its result.
        Level.S.hitPlayer(1);
    }

    #endregion
}
