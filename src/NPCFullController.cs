/*
 * A full-body NPC that comes out of a window by jumping up, flying and landing, and goes back the
 * same way. Its normal, cheer, laugh and death groups match those of NPCHalfController, with the
 * jump steps in place of appear and hide. The death group is chosen once at init: with
 * killWithRifle set and the rifle in hand, only a hit and death; otherwise a Task_Fire(false) with
 * jokes and a jump back inside.
 */
using Core;
using UnityEngine;
using AI;

internal class NPCFullController : AIController
{
    /// <summary>
    /// Number of lives passed to hitPlayer on each shot.
    /// </summary>
    public int damage = 1;
    /// <summary>
    /// Passed as the second argument of hitPlayer.
    /// </summary>
    public bool alwaysHit = false;
    /// <summary>
    /// Matters only when the rifle is the current weapon as _init runs; both conditions must hold
    /// to pick the short death group.
    /// </summary>
    public bool killWithRifle = false;

    public override bool IsHalfSpawn
    {
        get { return false; }
    }

    protected override void _init(ref TaskGroup[] root)
    {
        // idle
        root[(int)AIMode.normal] = new TaskGroup()
            .add(new Task_OpenWindow())
            .add(new Task_SetVisible(true))
            .add(new Task_JumpUp(true))
            .add(new Task_JumpFly(true))
            .add(new Task_JumpDown())
            .addWithJokes(new Task_WaitEnd(Actor.Anim.action))
            .add(new Task_WaitTutorial())
            .add(new Task_JumpUp(false))
            .add(new Task_JumpFly(false))
            .add(new Task_JumpDown())
            .add(new Task_SetVisible(false))
            .add(new Task_CloseWindow())
            .add(new Task_Die());

        // cheer
        root[(int)AIMode.cheer] = new TaskGroup()
            .add(new Task_WaitSignal(Actor.Anim.cheer))
            .add(new Task_JumpUp(false))
            .add(new Task_JumpFly(false))
            .add(new Task_JumpDown())
            .add(new Task_SetVisible(false))
            .add(new Task_CloseWindow())
            .add(new Task_Die());

        // laugh
        root[(int)AIMode.laugh] = new TaskGroup()
            .add(new Task_WaitSignal(Actor.Anim.laugh))
            .add(new Task_JumpUp(false))
            .add(new Task_JumpFly(false))
            .add(new Task_JumpDown())
            .add(new Task_SetVisible(false))
            .add(new Task_CloseWindow())
            .add(new Task_Die());

        // fire
        if (killWithRifle && (GameManager.S.player.currentWeapon == GameData.Weapon.rifle))
        {
            // Hit animation and death, with no jump back and no closing of the window.
            root[(int)AIMode.death] = new TaskGroup()
                .add(new Task_Hit())
                .add(new Task_Die());
        }
        else
        {
            // Fires, jumps back, hides, closes the window and dies.
            root[(int)AIMode.death] = new TaskGroup()
                .addWithJokes(new Task_Fire(false))
                .add(new Task_JumpUp(false))
                .add(new Task_JumpFly(false))
                .add(new Task_JumpDown())
                .add(new Task_SetVisible(false))
                .add(new Task_CloseWindow())
                .add(new Task_Die());
        }
    }

    public override void onShoot()
    {
        // The bool from hitPlayer is stored in isBigLaughNext and replaced on each shot.
        isBigLaughNext = Level.S.hitPlayer(damage, alwaysHit);
    }
}
