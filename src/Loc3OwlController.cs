/*
 * An owl that idles and plays its wound animation when hit. Its action group plays the action
 * animation, then Task_ScaleWithFade on the run animation, then Task_Die. No death group is set
 * here.
 */
using AI;
using Core;
using UnityEngine;

internal class Loc3OwlController : AIController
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
            .add(new Task_Idle(Actor.Anim.idle));

        // normal
        root[(int)AIMode.wound] = new TaskGroup(AIMode.normal)
            .add(new Task_WaitEnd(Actor.Anim.wound));

        // action
        root[(int)AIMode.action] = new TaskGroup()
            .add(new Task_WaitEnd(Actor.Anim.action))
            .add(new Task_ScaleWithFade(Actor.Anim.run, true, false))
            .add(new Task_Die());
    }

    public override void onShoot()
    {

    }
}
