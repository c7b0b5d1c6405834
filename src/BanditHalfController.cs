/*
 * Builds a bandit that opens a window, appears, then waits, fires and laughs with laugh and cheer
 * interruptions allowed. After that it hides, closes the window and waits hidden. It is the only
 * controller here whose IsHalfSpawn returns true. The cheer and laugh groups play their reaction
 * once signalled, then hide and close.
 */
using UnityEngine;

class BanditHalfController: AIController
{
    /// <summary>
    /// Passed to Level.S.hitPlayer on every shot.
    /// </summary>
    public int damage = 1;

    public BanditHalfController()
    {
    }

    public override bool IsHalfSpawn
    {
        get
        {
            return true;
        }
    }

    protected override void _init(ref AI.TaskGroup[] root)
    {
        root[(int)AIMode.normal] = new AI.TaskGroup()
            .add(new AI.Task_OpenWindow())
            .add(new AI.Task_Appear())
            .addWithJokes(new AI.Task_BanditWait(true, false))
            .addWithJokes(new AI.Task_Fire())
            .addWithJokes(new AI.Task_Laugh())
            .add(new AI.Task_Hide(true))
            .add(new AI.Task_CloseWindow(false))
            .add(new AI.Task_BanditHideWait(false, false))
        ;
        root[(int)AIMode.wound] = new AI.TaskGroup(AIController.AIMode.normal, typeof(AI.Task_BanditWait))
            .add(new AI.Task_WaitEnd(Actor.Anim.wound))
        ;
        root[(int)AIMode.cheer] = new AI.TaskGroup(AIController.AIMode.normal)
            .add(new AI.Task_WaitSignal(Actor.Anim.cheer, false))
            .add(new AI.Task_Hide(true))
            .add(new AI.Task_CloseWindow(false))
        ;
        root[(int)AIMode.laugh] = new AI.TaskGroup(AIController.AIMode.normal)
            .add(new AI.Task_WaitSignal(Actor.Anim.laugh, false))
            .add(new AI.Task_Hide(true))
            .add(new AI.Task_CloseWindow(false))
        ;
        root[(int)AIMode.death] = AI.TaskGroup.death(new AI.Task_Hit());
    }

    #region implemented abstract members of AIController

    public override void onShoot()
    {
        // The result of hitPlayer is kept in isBigLaughNext.
        isBigLaughNext = Level.S.hitPlayer(damage);
    }

    #endregion
}
