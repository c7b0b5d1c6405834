/*
 * A target that idles until it is shot. The wound group plays the wound animation and is built
 * with AIMode.normal. The death group plays the hit and then idles in idle2 with no Task_Die, so
 * the actor stays in the scene.
 */
using AI;
using Core;
using UnityEngine;

internal class Loc3ElkPlaceController : AIController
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

        // death
        root[(int)AIMode.death] = new TaskGroup()
            .add(new Task_WaitEnd(Actor.Anim.hit))
            .add(new Task_Idle(Actor.Anim.idle2));
    }

    public override void onShoot()
    {

    }
}
