/*
 * Animation table for the escape actor, with lover_ clips for jump, walk, run, drop and wound and
 * idle as its idle clip. On death the base handling runs, then the game object is destroyed.
 */
using UnityEngine;
using AI;
using GameData;

class Loc2LoverEscape : Actor
{
    static AnimData[] g_animData =
    {
        new AnimData(){prefix = "lover_"},
        new AnimData{name = Anim.jump, prefix = "lover_"},
        new AnimData{name = Anim.walk, prefix = "lover_"},
        new AnimData{name = Anim.run, prefix = "lover_"},
        new AnimData{name = Anim.drop, prefix = "lover_"},
        new AnimData{name = Anim.wound, prefix = "lover_"},
    };

    protected override AnimData[] _getAnimData()
    {
        return Loc2LoverEscape.g_animData;
    }
    protected override Anim _getIdleName()
    {
        return Anim.idle;
    }
    protected override void _onActorDead()
    {
        base._onActorDead();
        Destroy(gameObject);
    }
}
