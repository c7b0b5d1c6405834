/*
 * Builds a bandit that opens a window, becomes visible and jumps out through up, fly and down
 * steps. It then waits, fires and laughs with laugh and cheer interruptions allowed. Afterward it
 * jumps back, turns invisible, closes the window and waits. The cheer and laugh groups play their
 * reaction once signalled and then run the same jump-back and close sequence. The wound group
 * plays the wound animation.
 */
using UnityEngine;

class BanditFullController: AIController
{
    /// <summary>
    /// Passed to Level.S.hitPlayer on every shot.
    /// </summary>
    public int damage = 1;

    public BanditFullController()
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
        root[(int)AIMode.normal] = new AI.TaskGroup()
            .add(new AI.Task_OpenWindow())
            .add(new AI.Task_SetVisible(true))
            .add(new AI.Task_JumpUp(true))
            .add(new AI.Task_JumpFly(true))
            .add(new AI.Task_JumpDown())
            .addWithJokes(new AI.Task_BanditWait(true, false))
            .addWithJokes(new AI.Task_Fire())
            .addWithJokes(new AI.Task_Laugh())
            .add(new AI.Task_JumpUp(false))
            .add(new AI.Task_JumpFly(false))
            .add(new AI.Task_JumpDown())
            .add(new AI.Task_SetVisible(false))
            .add(new AI.Task_CloseWindow(false))
            .add(new AI.Task_BanditHideWait(true, false))
        ;
        root[(int)AIMode.wound] = new AI.TaskGroup(AIController.AIMode.normal, typeof(AI.Task_BanditWait))
            .add(new AI.Task_WaitEnd(Actor.Anim.wound, true))
        ;
        root[(int)AIMode.cheer] = new AI.TaskGroup(AIController.AIMode.normal)
            .add(new AI.Task_WaitSignal(Actor.Anim.cheer, false))
            .add(new AI.Task_JumpUp(false))
            .add(new AI.Task_JumpFly(false))
            .add(new AI.Task_JumpDown())
            .add(new AI.Task_SetVisible(false))
            .add(new AI.Task_CloseWindow(false))
        ;
        root[(int)AIMode.laugh] = new AI.TaskGroup(AIController.AIMode.normal)
            .add(new AI.Task_WaitSignal(Actor.Anim.laugh, false))
            .add(new AI.Task_JumpUp(false))
            .add(new AI.Task_JumpFly(false))
            .add(new AI.Task_JumpDown())
            .add(new AI.Task_SetVisible(false))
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
