/*
 * Animation table for a walking actor with robber_ walk and hit clips, using walk as its idle
 * clip; on death its game object is destroyed.
 */
using UnityEngine;
using AI;
using GameData;

class Loc2Robber : Actor
{
    static AnimData[] g_animData =
    {
        new AnimData{name = Anim.walk, prefix = "robber_"},
        new AnimData{name = Anim.hit, prefix = "robber_"},
    };
    protected override AnimData[] _getAnimData()
    {
        return Loc2Robber.g_animData;
    }
    protected override Anim _getIdleName()
    {
        return Anim.walk;
    }
    protected override void _onActorDead()
    {
        Destroy(gameObject);
    }
}
