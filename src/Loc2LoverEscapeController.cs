/*
 * After jumpStartDelay seconds the lover opens the window, jumps out and climbs down with a sound,
 * then runs off and dies. If he is killed, a falling sound plays, he drops along the path, the
 * explosion effect from GameManager.S.prefabs plays, then the wound animation runs and he runs
 * away before dying.
 */
using Core;
using UnityEngine;
using AI;

internal class Loc2LoverEscapeController : AIController
{
    public AudioClip sClimbDown = null;
    public AudioClip sFallingDown = null;
    /// <summary>
    /// Whole seconds, passed to the first Task_Wait of the normal group.
    /// </summary>
    public int jumpStartDelay = 2;

    public override bool IsHalfSpawn
    {
        get { return true; }
    }

    protected override void _init(ref TaskGroup[] root)
    {
        // idle
        root[(int)AIMode.normal] = new TaskGroup()
            .add(new Task_Wait(jumpStartDelay))
            .add(new Task_OpenWindow())
            .add(new Task_MoveByPath(Actor.Anim.jump, false, false).forceVisible())
            .add(new Task_MoveByPath(Actor.Anim.walk, true, false).sound(sClimbDown))
            .add(new Task_MoveByPath(Actor.Anim.run, false, false))
            .add(new Task_Die());

        // death
        root[(int)AIMode.death] = new TaskGroup()
            .add(new Task_PlaySound(sFallingDown))
            .add(new Task_MoveByPath(Actor.Anim.drop, false, false, true))
            .add(new Task_PlayFx(GameManager.S.prefabs.explosionFx))
            .add(new Task_WaitEnd(Actor.Anim.wound))
            .add(new Task_MoveByPath(Actor.Anim.run, false))
            .add(new Task_Die());
    }

    public override void onShoot()
    {

    }
}
