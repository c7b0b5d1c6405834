/*
 * Builds the bandit's task groups once, at init, from the player's current weapon. With the pistol
 * he appears, drinks, anchors, plays a sound, then runs two rounds of an idle signal, a fire
 * animation and a laugh before hiding. With any other weapon he appears, plays the action
 * animation, anchors and hides. The wound and death groups are the same in both branches. onShoot
 * decides whether his shot costs the player a life or goes to a bandit.
 */
using UnityEngine;
using Core;
using AI;

internal class Loc1AlkController : AIController
{
    /// <summary>
    /// Seconds before the bandit appears, passed to the first Task_Wait in both branches.
    /// </summary>
    public float startupTime = 1f;
    /// <summary>
    /// Drinking length in seconds. It is used only in the pistol branch, where Task_Drink plays the
    /// idle2 animation.
    /// </summary>
    public float drinkTime = 6f;
    /// <summary>
    /// Pause in seconds after the after-drink sound. It is used only in the pistol branch.
    /// </summary>
    public float afterDrinkTime = 1f;

    public AudioClip sAfterDrink = null;

    public override bool IsHalfSpawn
    {
        get { return false; }
    }

    /// <summary>
    /// The weapon is read only when _init runs, so the chosen groups stay in place until _init runs
    /// again.
    /// </summary>
    protected override void _init(ref TaskGroup[] root)
    {
        // startup
        if (GameManager.S.player.currentWeapon == GameData.Weapon.pistol)
        {
            // Task_Anchor comes after the drink, so the wound group, which names Task_Anchor, has
            // that step to refer to in this sequence.
            root[(int)AIMode.normal] = new TaskGroup()
                .add(new Task_Wait(startupTime))
                .add(new Task_MoveByPath(Actor.Anim.appear, false, false).forceVisible())
                .add(new Task_Drink(drinkTime, Actor.Anim.idle2))
                .add(new Task_Anchor())
                .add(new Task_PlaySound(sAfterDrink))
                .add(new Task_Wait(afterDrinkTime))
                .add(new Task_WaitSignal(Actor.Anim.idle, true))
                .add(new Task_WaitEnd(Actor.Anim.fire4, true))
                .add(new Task_Laugh())
                .add(new Task_WaitSignal(Actor.Anim.idle))
                .add(new Task_WaitEnd(Actor.Anim.fire5))
                .add(new Task_Laugh())
                .add(new Task_MoveByPath(Actor.Anim.hide, false, true))
                .add(new Task_Die());

            // appear
            root[(int)AIMode.wound] = new TaskGroup(AIMode.normal, typeof(Task_Anchor))
                .add(new Task_WaitEnd(Actor.Anim.action));

            // fire
            root[(int)AIMode.death] = new TaskGroup()
                .add(new Task_Fire())
                .add(new Task_MoveByPath(Actor.Anim.hide, false, true))
                .add(new Task_Die());
        }
        else
        {
            // Shorter sequence: a single action animation between appearing and anchoring, with no
            // drinking, no fire animations and no laughs.
            root[(int)AIMode.normal] = new TaskGroup()
                .add(new Task_Wait(startupTime))
                .add(new Task_MoveByPath(Actor.Anim.appear, false, false).forceVisible())
                .add(new Task_WaitEnd(Actor.Anim.action, true))
                .add(new Task_Anchor())
                .add(new Task_MoveByPath(Actor.Anim.hide, false, true))
                .add(new Task_Die());

            // appear
            root[(int)AIMode.wound] = new TaskGroup(AIMode.normal, typeof(Task_Anchor))
                .add(new Task_WaitEnd(Actor.Anim.action));

            // fire
            root[(int)AIMode.death] = new TaskGroup()
                .add(new Task_Fire())
                .add(new Task_MoveByPath(Actor.Anim.hide, false, true))
                .add(new Task_Die());
        }
    }

    public override void onShoot()
    {
        // With the rifle the method returns early unless the bandit is in death mode; with any
        // other weapon it always continues. For example, rifle in normal mode returns, while rifle
        // in death mode continues.
        if (GameManager.S.player.currentWeapon == GameData.Weapon.rifle
            && Mode != AIMode.death) return;

        // Who is hit depends on the animation state at the moment of the shot: during the fire
        // state the player loses one life, otherwise Level.S.hitAnyBandit is called.
        if (AIActor.State == Actor.Anim.fire)
            Level.S.hitPlayer(1);
        else
            Level.S.hitAnyBandit();
    }
}
