/*
 * Idles for a random 3 to 5 seconds, then plays one of the dance animations picked by
 * Task_RandomSingle. When an actor at RearPlace dies, the griffin switches to action mode, which
 * plays the wound animation. The death group plays the hit animation and dies.
 */
using AI;
using Core;
using UnityEngine;

internal class Loc4GriffinController : AIController
{
    /// <summary>
    /// Must be set before init, because _init subscribes to its ActorDead event directly; a null
    /// value throws a NullReferenceException there.
    /// </summary>
    public SpawnPlace RearPlace = null;
    public float idleTimeMin = 3f;
    public float idleTimeMax = 5f;

    public override bool IsHalfSpawn
    {
        get
        {
            return false;
        }
    }

    protected override void _init(ref TaskGroup[] root)
    {
        // The handler ignores both of its arguments. It asks for action mode only when the griffin
        // is not in death or dead mode, so a dying griffin is not pulled back.
        RearPlace.ActorDead += (p, a) =>
        {
            if (Mode != AIMode.death && Mode != AIMode.dead)
                trySetMode(AIMode.action);
        };

        // idle
        root[(int)AIMode.normal] = new TaskGroup()
            .add(new Task_Wait(idleTimeMin, idleTimeMax, true, false, true))
            .add(new Task_RandomSingle(Actor.Anim.dance1, Actor.Anim.dance3, UnityEngine.Random.seed));

        // normal
        root[(int)AIMode.action] = new TaskGroup(AIMode.normal)
            .add(new Task_WaitEnd(Actor.Anim.wound));

        // death
        root[(int)AIMode.death] = new TaskGroup()
            .add(new Task_WaitEnd(Actor.Anim.hit))
            .add(new Task_Die());
    }

    public override void onShoot()
    {
        
    }
}
