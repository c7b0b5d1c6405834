/*
 * Runs along its path, waits for the appear animation to end, then dies. Only the normal group is
 * set, and onShoot is empty.
 */
using AI;
using Core;
using UnityEngine;

internal class Loc4MgPlayerController : AIController
{
    public override bool IsHalfSpawn
    {
        get
        {
            return false;
        }
    }

    protected override void _init(ref TaskGroup[] root)
    {
        // idle
        root[(int)AIMode.normal] = new TaskGroup()
            .add(new Task_MoveByPath(Actor.Anim.run, false))
            .add(new Task_WaitEnd(Actor.Anim.appear, true))
            .add(new Task_Die());
    }

    public override void onShoot()
    {
        
    }
}
