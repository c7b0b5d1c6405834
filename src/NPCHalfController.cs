/*
 * A half-spawn NPC that opens a window, appears, plays its action animation with jokes, waits for
 * the tutorial, hides and dies. Its cheer and laugh groups wait for their signal, then hide and
 * die. The death group is chosen at init from killWithRifle and the current weapon, as in
 * NPCFullController, but ends with a laugh, a hide and a window close.
 */
using Core;
using UnityEngine;
using AI;

internal class NPCHalfController : AIController
{
    /// <summary>
    /// Lives taken from the player per shot through hitPlayer.
    /// </summary>
    public int damage = 1;
    public bool alwaysHit = false;
    /// <summary>
    /// Needs the rifle as the current weapon when _init runs; in all other cases the firing death
    /// group is used.
    /// </summary>
    public bool killWithRifle = false;

    public override bool IsHalfSpawn
    {
        get { return true; }
    }

    protected override void _init(ref TaskGroup[] root)
    {
        // idle
        root[(int)AIMode.normal] = new TaskGroup()
            .add(new Task_OpenWindow())
            .add(new Task_Appear())
            .addWithJokes(new Task_WaitEnd(Actor.Anim.action))
            .add(new Task_WaitTutorial())
            .add(new Task_Hide())
            .add(new Task_CloseWindow())
            .add(new Task_Die());

        // cheer
        root[(int)AIMode.cheer] = new TaskGroup()
            .add(new Task_WaitSignal(Actor.Anim.cheer))
            .add(new Task_Hide())
            .add(new Task_CloseWindow())
            .add(new Task_Die());

        // laugh
        root[(int)AIMode.laugh] = new TaskGroup()
            .add(new Task_WaitSignal(Actor.Anim.laugh))
            .add(new Task_Hide())
            .add(new Task_CloseWindow())
            .add(new Task_Die());

        // fire
        if (killWithRifle && (GameManager.S.player.currentWeapon == GameData.Weapon.rifle))
        {
            // The rifle route: hit animation and immediate death.
            root[(int)AIMode.death] = new TaskGroup()
                .add(new Task_Hit())
                .add(new Task_Die());
        }
        else
        {
            // Fires, then laughs before hiding, closing the window and dying.
            root[(int)AIMode.death] = new TaskGroup()
                .addWithJokes(new Task_Fire(false))
                .add(new Task_Laugh())
                .add(new Task_Hide())
                .add(new Task_CloseWindow())
                .add(new Task_Die());
        }
    }

    public override void onShoot()
    {
        // Stores the bool from hitPlayer in isBigLaughNext.
        isBigLaughNext = Level.S.hitPlayer(damage, alwaysHit);
    }
}
