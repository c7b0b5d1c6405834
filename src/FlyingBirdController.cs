using UnityEngine;

class FlyingBirdController: AIController
{
    public AudioClip sExplode;

    public FlyingBirdController()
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
        // Becomes visible, flies at its Velocity and is removed. The death group plays sExplode
        // and the death animation first.
        root[(int)AIMode.normal] = new AI.TaskGroup()
            .add(new AI.Task_SetVisible(true))
            .add(new AI.Task_Move(Actor.Anim.run))
            .add(new AI.Task_Die())
        ;
        root[(int)AIMode.death] = new AI.TaskGroup()
            .add(new AI.Task_PlaySound(sExplode))
            .add(new AI.Task_WaitEnd(Actor.Anim.death))
            .add(new AI.Task_Die())
        ;
    }

    #region implemented abstract members of AIController

    public override void onShoot()
    {
    }

    #endregion
}
