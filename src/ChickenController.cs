/*
 * Idles until wounded, then plays the hit and runs twice, the second move built with true. It ends
 * at a random x within 30% of half the screen width around the center, and shooting it does
 * nothing.
 */
using UnityEngine;

class ChickenController: AIController
{
    public AudioClip sAppear;

    public ChickenController()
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
        root[(int)AIMode.normal] = new AI.TaskGroup()
            .add(new AI.Task_Idle(Actor.Anim.idle));
            
        root[(int)AIMode.wound] = new AI.TaskGroup(AIController.AIMode.normal)
            .add(new AI.Task_Hit())
            .add(new AI.Task_Move(Actor.Anim.run))
            .add(new AI.Task_Move(Actor.Anim.run, true))
            .add(new AI.Task_MoveToRandomX(Actor.Anim.run, 0.3f))
        ;
    }

    #region implemented abstract members of AIController

    public override void onShoot()
    {
    }

    #endregion
}
