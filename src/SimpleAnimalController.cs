/*
 * A simple animal whose normal group depends on waitTimeMin. Above zero, it plays the optional
 * appear sound and waits waitTimeMin to waitTimeMax, in a group built with AIMode.death. Otherwise
 * it plays the sound and idles. The death group plays an optional hit, a run move and death.
 */
using AI;
using Core;
using UnityEngine;

internal class SimpleAnimalController : AIController
{
    public AudioClip sAppear = null;
    /// <summary>
    /// When false, null is passed to add in place of a Task_Hit, so the death group starts with the
    /// run move.
    /// </summary>
    public bool hasHitAnim = true;
    /// <summary>
    /// With the default of -1 the check below fails and the animal idles. Any positive value picks
    /// the timed group, and waitTimeMax is read only in that case.
    /// </summary>
    public float waitTimeMin = -1f;
    public float waitTimeMax = -1f;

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
        if (waitTimeMin > 0)
        {
            TaskGroup idleGroup = new TaskGroup(AIMode.death);
            // The appear sound is optional: a null clip adds no sound task in either branch.
            if (sAppear != null)
                idleGroup.add(new Task_PlaySound(sAppear));
            idleGroup.add(new Task_Wait(waitTimeMin, waitTimeMax));
            root[(int)AIMode.normal] = idleGroup;
        }
        else
        {
            TaskGroup idleGroup = new TaskGroup();
            if (sAppear != null)
                idleGroup.add(new Task_PlaySound(sAppear));
            idleGroup.add(new Task_Idle(Actor.Anim.idle));
            root[(int)AIMode.normal] = idleGroup;
        }

        // death
        root[(int)AIMode.death] = new TaskGroup()
            .add(hasHitAnim ? new Task_Hit() : null)
            .add(new Task_Move(Actor.Anim.run))
            .add(new Task_Die());
    }

    public override void onShoot()
    {
        
    }
}
