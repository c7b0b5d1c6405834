/*
 * Waits a random 5 to 10 seconds with the defaults, then plays the action animation, the fire
 * animation and the action animation again, with laughTime passed to both action steps. The wound
 * group is chosen from the weapon at init and differs only in that the pistol version first sets
 * the lv7_wanted tutorial stage. onShoot only plays the fire sound.
 */
using AI;
using Core;
using UnityEngine;

internal class Loc4WantedController : AIController
{
    public AudioClip sFire = null;
    public float idleTimeMin = 5f;
    public float idleTimeMax = 10f;
    /// <summary>
    /// Passed to both action-animation waits in the normal group.
    /// </summary>
    public float laughTime = 2f;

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
            .add(new Task_Wait(idleTimeMin, idleTimeMax, true, false, true))
            .add(new Task_WaitEnd(Actor.Anim.action, laughTime, true))
            .add(new Task_WaitEnd(Actor.Anim.fire, true))
            .add(new Task_WaitEnd(Actor.Anim.action, laughTime, true));

        // normal
        if (GameManager.S.player.currentWeapon == GameData.Weapon.pistol)
        {
            // After the hit animation, the wait plays idle2 and reuses the idle range, then the
            // appear animation follows.
            root[(int)AIMode.wound] = new TaskGroup(AIMode.normal)
                .add(new Task_TutorialStage(GameData.Player.TutorialStage.lv7_wanted, true))
                .add(new Task_WaitEnd(Actor.Anim.hit))
                .add(new Task_Wait(idleTimeMin, idleTimeMax, Actor.Anim.idle2, false, true))
                .add(new Task_WaitEnd(Actor.Anim.appear));
        }
        else
        {
            root[(int)AIMode.wound] = new TaskGroup(AIMode.normal)
                .add(new Task_WaitEnd(Actor.Anim.hit))
                .add(new Task_Wait(idleTimeMin, idleTimeMax, Actor.Anim.idle2, false, true))
                .add(new Task_WaitEnd(Actor.Anim.appear));
        }
    }

    public override void onShoot()
    {
        // Plays only the sound through GameManager.S.prefabs. This controller never calls
        // hitPlayer, so its shot costs the player nothing.
        GameManager.S.prefabs.playOneShot(sFire);
    }
}
