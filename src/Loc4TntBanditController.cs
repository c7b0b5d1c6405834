/*
 * Appears, anchors, plays the action animation four times in a row and hides. The normal group is
 * built with AIMode.action. The action group makes the actor invisible and idles. The wound group
 * names Task_Anchor, and the death group only runs Task_Die.
 */
using AI;
using Core;
using UnityEngine;

internal class Loc4TntBanditController : AIController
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
        root[(int)AIMode.normal] = new TaskGroup(AIMode.action)
            .add(new Task_Appear())
            .add(new Task_Anchor())
            .add(new Task_WaitEnd(Actor.Anim.action, -1f, true, true))
            .add(new Task_WaitEnd(Actor.Anim.action, -1f, true, true))
            .add(new Task_WaitEnd(Actor.Anim.action, -1f, true, true))
            .add(new Task_WaitEnd(Actor.Anim.action, -1f, true, true))
            .add(new Task_Hide());

        // normal
        root[(int)AIMode.wound] = new TaskGroup(AIMode.normal, typeof(Task_Anchor))
            .add(new Task_WaitEnd(Actor.Anim.wound));

        // action
        root[(int)AIMode.action] = new TaskGroup()
            .add(new Task_SetVisible(false))
            .add(new Task_Idle(Actor.Anim.idle));

        // death
        root[(int)AIMode.death] = new TaskGroup()
            .add(new Task_Die());
    }

    public override void onShoot()
    {
        
    }
}
