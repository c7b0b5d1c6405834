/*
 * Opens the window, walks along its path and dies. When shot, it plays the hit and dies. onShoot
 * is empty.
 */
using AI;
using Core;
using UnityEngine;

internal class RobberController : AIController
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
        // startup
        root[(int)AIMode.normal] = new TaskGroup()
            .add(new Task_OpenWindow())
            .add(new Task_MoveByPath(Actor.Anim.walk, true, false, false))
            .add(new Task_Die());

        // death
        root[(int)AIMode.death] = new TaskGroup()
            .add(new Task_Hit())
            .add(new Task_Die());
    }


    public override void onShoot()
    {

    }
}
