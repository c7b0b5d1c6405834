/*
 * Waits a random 8 to 12 seconds with the defaults, then plays the action animation. The wound
 * group is built with AIMode.normal and plays the wound animation. onShoot is empty.
 */
using AI;
using Core;
using UnityEngine;

internal class Loc4BizonsController : AIController
{
    public float idleTimeMin = 8f;
    public float idleTimeMax = 12f;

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
            .add(new Task_Wait(idleTimeMin, idleTimeMax, true, false, true))
            .add(new Task_WaitEnd(Actor.Anim.action, true));

        // normal
        root[(int)AIMode.wound] = new TaskGroup(AIMode.normal)
            .add(new Task_WaitEnd(Actor.Anim.wound));
    }

    public override void onShoot()
    {
        
    }
}
