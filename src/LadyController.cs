/*
 * Controls a woman who appears in a window as a half-spawn actor; the summary below lists her task
 * groups. onShoot is the reaction to her shot: it turns off laugh mode, takes one life from the
 * player and plays the pants animation only if the hero survives the hit.
 */
using AI;
using Core;
using UnityEngine;

internal class LadyController : AIController
{
    /// <summary>
    /// The clip is played by the first task of the death group, before Task_Fire. The default is
    /// null and a value is expected from the scene.
    /// </summary>
    public AudioClip SFire = null;

    /// <summary>
    /// Returns true, as NPCHalfController and both lover controllers do. The full-body controllers
    /// return false.
    /// </summary>
    public override bool IsHalfSpawn
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Groups used: normal (startup), laugh, cheer and death (she fires back). Each branch ends in
    /// Task_Die, so the actor is removed whichever branch runs.
    /// </summary>
    protected override void _init(ref TaskGroup[] root)
    {
        // startup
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
        root[(int)AIMode.death] = new TaskGroup()
            .add(new Task_PlaySound(SFire))
            .addWithJokes(new Task_Fire())
            .add(new Task_Laugh())
            .add(new Task_Hide())
            .add(new Task_CloseWindow())
            .add(new Task_Die());
    }

    public override void onShoot()
    {
        // Laugh mode is turned off before the player is hit.
        disableMode(AIMode.laugh);
        Level.S.hitPlayer(1);
        // The check comes after hitPlayer because that hit can end the hero's last life. The pants
        // animation is played only when the hero is still alive.
        if (Level.S.playerHero.IsAlive)
        {
            Level.S.playerHero.doPantsAnim();
        }
    }
}
