using UnityEngine;

class DragAnimalController: AIController
{
    public DragAnimalController()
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
        // Walks across at its Velocity and is removed. Group 5 does the same at a run.
        root[0] = new AI.TaskGroup()
            .add(new AI.Task_Move(Actor.Anim.walk))
            .add(new AI.Task_Die())
        ;
        root[5] = new AI.TaskGroup()
            .add(new AI.Task_Move(Actor.Anim.run))
            .add(new AI.Task_Die())
        ;
    }

    #region implemented abstract members of AIController

    public override void onShoot()
    {
    }

    #endregion
}
