/*
 * Animation table for an actor using lover_ clips (appear, hide, action and hit) with idle as its
 * idle clip. When it dies, the base death handling runs first and then its game object is
 * destroyed.
 */
using UnityEngine;
using AI;
using GameData;

class Loc2Lover : Actor
{
    static AnimData[] g_animData =
    {
        new AnimData(){prefix = "lover_"},
        new AnimData{name = Anim.appear, prefix = "lover_"},
        new AnimData{name = Anim.hide, prefix = "lover_"},
        new AnimData{name = Anim.action, prefix = "lover_"},
        new AnimData{name = Anim.hit, prefix = "lover_"},
    };
    protected override AnimData[] _getAnimData()
    {
        return Loc2Lover.g_animData;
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
