/*
 * An elk that runs back and forth between paths and never dies. Both groups have the same steps:
 * send the "_selectRndPath" event, wait, start the run sound as a looped sound, run along the path
 * with pingPongDir, then stop the looped sound. They differ in their wait (path1Wait or
 * path2Wait), and only the normal group is built with AIMode.action.
 */
using AI;
using Core;
using UnityEngine;

internal class Loc3ElkController : AIController
{
    public float path1Wait = 4f;
    public float path2Wait = 5f;
    /// <summary>
    /// Played in looped mode. Each group stops it with Task_StopLoopedSound after its run.
    /// </summary>
    public AudioClip SLRun = null;

    public override bool IsHalfSpawn
    {
        get
        {
            return false;
        }
    }

    protected override void _init(ref TaskGroup[] root)
    {
        root[(int)AIMode.normal] = new TaskGroup(AIMode.action)
            .add(new Task_SendEvent("_selectRndPath"))
            .add(new Task_Wait(path1Wait, -1f, false, false, false))
            .add(new Task_PlaySound(SLRun, true))
            .add(new Task_MoveByPath(Actor.Anim.run, false).pingPongDir())
            .add(new Task_StopLoopedSound());

        root[(int)AIMode.action] = new TaskGroup()
            .add(new Task_SendEvent("_selectRndPath"))
            .add(new Task_Wait(path2Wait, -1f, false, false, false))
            .add(new Task_PlaySound(SLRun, true))
            .add(new Task_MoveByPath(Actor.Anim.run, false).pingPongDir())
            .add(new Task_StopLoopedSound());
    }

    public override void onShoot()
    {

    }
}
