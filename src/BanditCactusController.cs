/*
 * Builds the task groups for a bandit that, after a startup wait, appears, waits, fires, waits
 * again, hides, laughs and waits hidden. The wait and fire steps are added with addWithJokes so
 * level laugh and cheer states can cut them short into the laugh or cheer groups. Those groups
 * play their reaction after a signal and hide. The action group plays sUps and an opening
 * animation, runs off and ends with Task_Die.
 */
using UnityEngine;

class BanditCactusController: AIController
{
    public AudioClip sUps;
    public float startupTimeMin = 8.0f;
    public float startupTimeMax = 12.0f;

    public BanditCactusController()
    {
    }

    public override bool IsHalfSpawn
    {
        get
        {
            return false;
        }
    }

    protected override void _init(ref AI.TaskGroup[] root)
    {
        // Both startup bounds are shifted by Core.GameConstants.STARTUP_PAUSE.
        root[(int)AIMode.normal] = new AI.TaskGroup()
            .add(new AI.Task_Wait(startupTimeMin + Core.GameConstants.STARTUP_PAUSE, startupTimeMax + Core.GameConstants.STARTUP_PAUSE, false, true, false))
            .add(new AI.Task_WaitEnd(Actor.Anim.appear))
            .addWithJokes(new AI.Task_BanditWait(false, false))
            .addWithJokes(new AI.Task_Fire())
            .addWithJokes(new AI.Task_BanditWait(false, false))
            .add(new AI.Task_WaitEnd(Actor.Anim.hide))
            .add(new AI.Task_Laugh())
            .add(new AI.Task_BanditHideWait(true, false))
        ;
        root[(int)AIMode.cheer] = new AI.TaskGroup(AIController.AIMode.normal)
            .add(new AI.Task_WaitSignal(Actor.Anim.cheer, false))
            .add(new AI.Task_WaitEnd(Actor.Anim.hide))
        ;
        root[(int)AIMode.laugh] = new AI.TaskGroup(AIController.AIMode.normal)
            .add(new AI.Task_WaitSignal(Actor.Anim.laugh, false))
            .add(new AI.Task_WaitEnd(Actor.Anim.hide))
        ;

        // The weapon is read once when the groups are built, so a later weapon change keeps the
        // opening animation chosen here.
        if (GameManager.S.player.currentWeapon == GameData.Weapon.pistol)
        {
             root[(int)AIMode.action] = new AI.TaskGroup()
                .add(new AI.Task_PlaySound(sUps))
                .add(new AI.Task_WaitEnd(Actor.Anim.open_pistol))
                .add(new AI.Task_Move(Actor.Anim.run))
                .add(new AI.Task_Die())
            ;           
        } 
        else
        {
            root[(int)AIMode.action] = new AI.TaskGroup()
                .add(new AI.Task_PlaySound(sUps))
                .add(new AI.Task_WaitEnd(Actor.Anim.open_rifle))
                .add(new AI.Task_Move(Actor.Anim.run))
                .add(new AI.Task_Die())
            ;
        }
        root[(int)AIMode.death] = AI.TaskGroup.death(new AI.Task_Hit());
    }

    #region implemented abstract members of AIController

    public override void onShoot()
    {
        // Each shot passes a fixed 1 to hitPlayer and ignores its result.
        Level.S.hitPlayer(1);
    }

    #endregion
}
