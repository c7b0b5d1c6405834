/*
 * Alternates between idle and idle2, each held for a random 2 to 10 seconds with the defaults,
 * then plays the action animation. The wound group is built with AIMode.normal and plays the fire
 * sound and fire animation.
 */
using AI;
using Core;
using UnityEngine;

internal class Loc4ApacheController : AIController
{
    public AudioClip SFire = null;
    public float idleTimeMin = 2f;
    public float idleTimeMax = 10f;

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
            .add(new Task_Set(Actor.Anim.idle))
            .add(new Task_Wait(idleTimeMin, idleTimeMax, false, false, true))
            .add(new Task_Set(Actor.Anim.idle2))
            .add(new Task_Wait(idleTimeMin, idleTimeMax, false, false, true))
            .add(new Task_WaitEnd(Actor.Anim.action, true));

        // normal
        root[(int)AIMode.wound] = new TaskGroup(AIMode.normal)
            .add(new Task_PlaySound(SFire))
            .add(new Task_WaitEnd(Actor.Anim.fire));
    }

    public override void onShoot()
    {
        // Stores the bool from hitPlayer in isBigLaughNext, so each shot replaces the previous
        // value.
        isBigLaughNext = Level.S.hitPlayer(1);
    }
}
