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
        // Walks across at its Velocity and is removed. The death group does the same at a run.
        root[(int)AIMode.normal] = new AI.TaskGroup()
            .add(new AI.Task_Move(Actor.Anim.walk))
            .add(new AI.Task_Die())
        ;
        root[(int)AIMode.death] = new AI.TaskGroup()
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
