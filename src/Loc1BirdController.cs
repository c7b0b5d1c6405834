/*
 * A bird that waits a random startup time plus STARTUP_PAUSE (11 to 15 seconds with the defaults,
 * and only once the tutorial is over), plays an appear sound and flies in along a path while
 * setting the lv2_bird tutorial stage. kakaEnabled becomes true only after the appear animation
 * ends, through the Task_ExecAction lambda. The bird then idles for a random time, plays its
 * action animation, closes the tutorial stage and flies off. The death group is chosen from the
 * weapon at init: the pistol gives the fly-out sound and hit animation, any other weapon the
 * explosion sound and death animation.
 */
using Core;
using UnityEngine;
using AI;

internal class Loc1BirdController : AIController
{
    public float startupTimeMin = 8f;
    public float startupTimeMax = 12f;
    public AudioClip sAppear = null;

    public float idleTimeMin = 4f;
    public float idleTimeMax = 6f;

    public AudioClip sFlyOut = null;
    public AudioClip sExplode = null;

    public override bool IsHalfSpawn
    {
        get { return false; }
    }

    /// <summary>
    /// Other code can read this flag but only this class can set it. It is false from each _init
    /// until the normal group reaches its Task_ExecAction step.
    /// </summary>
    public bool kakaEnabled
    {
        get;
        private set;
    }

    protected override void _init(ref TaskGroup[] root)
    {
        // Reset at every init, so a controller that is set up again starts with the flag off.
        kakaEnabled = false;

        // fly
        root[(int)AIMode.normal] = new TaskGroup()
            .add(new Task_Wait(startupTimeMin + GameConstants.STARTUP_PAUSE, startupTimeMax + GameConstants.STARTUP_PAUSE, false, true, false).waitTutorialEnd())
            .add(new Task_PlaySound(sAppear))
            .add(new Task_MoveByPath(Actor.Anim.run, true).forceVisible())
            .add(new Task_TutorialStage(GameData.Player.TutorialStage.lv2_bird, TutorialPanel.Mode.press))
            .add(new Task_WaitEnd(Actor.Anim.appear))
            .add(new Task_ExecAction(x => kakaEnabled = true))
            .add(new Task_Wait(idleTimeMin, idleTimeMax, true, false, false).waitTutorialEnd())
            .add(new Task_WaitEnd(Actor.Anim.action))
            .add(new Task_TutorialStage(GameData.Player.TutorialStage.lv2_bird, true))
            .add(new Task_MoveByPath(Actor.Anim.run, true))
            .add(new Task_Die());

        // death
        if (GameManager.S.player.currentWeapon == GameData.Weapon.pistol)
        {
            // Both death groups begin with the same tutorial-stage call that ends the normal
            // group, so the stage is closed whether the bird is shot or flies away.
            root[(int)AIMode.death] = new TaskGroup()
                .add(new Task_TutorialStage(GameData.Player.TutorialStage.lv2_bird, true))
                .add(new Task_PlaySound(sFlyOut))
                .add(new Task_WaitEnd(Actor.Anim.hit))
                .add(new Task_Die());
        }
        else
        {
            root[(int)AIMode.death] = new TaskGroup()
                .add(new Task_TutorialStage(GameData.Player.TutorialStage.lv2_bird, true))
                .add(new Task_PlaySound(sExplode))
                .add(new Task_WaitEnd(Actor.Anim.death))
                .add(new Task_Die());
        }
    }

    /// <summary>
    /// Empty: the bird takes no action when it shoots.
    /// </summary>
    public override void onShoot()
    {

    }
}
