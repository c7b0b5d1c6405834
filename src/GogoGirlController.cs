/*
 * Builds a dancer that comes in along the world path, forced visible, and then switches to action
 * mode. There it waits for a signal in idle and then keeps dancing random animations drawn from
 * numDances consecutive values from dance1, using seed. The death group follows the path in
 * reverse without interruption and ends with Task_Die.
 */
using UnityEngine;

class GogoGirlController: AIController
{
    public int seed = 12345;
    public int numDances = 5;

    public GogoGirlController()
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
        root[(int)AIMode.normal] = new AI.TaskGroup(AIController.AIMode.action)
            .add(new AI.Task_MoveByPath(Actor.Anim.appear, canStop: true).forceVisible())
        ;
        // With numDances 5 the range is dance1 to dance1+4 inclusive, so that many consecutive
        // dance values are expected in Actor.Anim.
        root[(int)AIMode.action] = new AI.TaskGroup()
            .add(new AI.Task_WaitSignal(Actor.Anim.idle, false))
            .add(new AI.Task_RandomIdle(Actor.Anim.dance1, (Actor.Anim)((int)Actor.Anim.dance1 + numDances - 1), seed))
        ;
        root[(int)AIMode.death] = new AI.TaskGroup()
            .add(new AI.Task_MoveByPath(Actor.Anim.hide, canStop: false, reverse: true))
            .add(new AI.Task_Die())
        ;
    }

    #region implemented abstract members of AIController

    public override void onShoot()
    {
    }

    #endregion
}
