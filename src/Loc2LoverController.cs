/*
 * A lover hidden for a random 13 to 23 seconds with the defaults (10 + 3 to 20 + 3), who then
 * opens the window, appears, plays the action animation, hides and closes the window. The normal
 * group has no Task_Die, so that route does not remove the actor. The death group plays the hit,
 * hides her, closes the window, waits prepareTime and dies.
 */
using Core;
using UnityEngine;
using AI;

internal class Loc2LoverController : AIController
{
    /// <summary>
    /// These ints become floats when added to STARTUP_PAUSE.
    /// </summary>
    public int hiddenTimeMin = 10;
    public int hiddenTimeMax = 20;
    public int prepareTime = 2;

    public override bool IsHalfSpawn
    {
        get { return true; }
    }

    protected override void _init(ref TaskGroup[] root)
    {
        // startup
        root[(int)AIMode.normal] = new TaskGroup()
            .add(new Task_Wait(hiddenTimeMin + GameConstants.STARTUP_PAUSE, hiddenTimeMax + GameConstants.STARTUP_PAUSE, true, false, false).waitTutorialEnd())
            .add(new Task_OpenWindow())
            .add(new Task_Appear())
            .add(new Task_WaitEnd(Actor.Anim.action))
            .add(new Task_Hide())
            .add(new Task_CloseWindow());

        // death
        root[(int)AIMode.death] = new TaskGroup()
            .add(new Task_Hit())
            .add(new Task_SetVisible(false))
            .add(new Task_CloseWindow())
            .add(new Task_Wait(prepareTime))
            .add(new Task_Die());
    }

    public override void onShoot()
    {

    }
}
