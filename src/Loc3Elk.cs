/*
 * Two elk actors. Loc3Elk only runs, and after the base death handling it destroys itself.
 * Loc3ElkPlace dies on a rifle hit or at zero hit points and otherwise switches to wound mode. A
 * spawn event from its animations asks its Loc3ElkSpawn to start the running elk.
 */
using UnityEngine;
using AI;
using GameData;

#region Loc3Elk

class Loc3Elk : Actor
{
    static AnimData[] g_animData =
    {
        new AnimData{name = Anim.run, prefix = "elk_"},
    };
    protected override AnimData[] _getAnimData()
    {
        return g_animData;
    }
    protected override Anim _getIdleName()
    {
        return Anim.run;
    }
    protected override void _onActorDead()
    {
		base._onActorDead();
        Destroy(gameObject);
    }
}
#endregion

class Loc3ElkPlace : Actor
{
    public Loc3ElkSpawn spawn;

    static AnimData[] g_animData =
    {
        new AnimData{name = Anim.run, prefix = "elk_"},
        new AnimData{prefix = "elk_"},
        new AnimData{name = Anim.idle2, prefix = "elk_"},
        new AnimData{name = Anim.hit, prefix = "elk_"},
        new AnimData{name = Anim.wound, prefix = "elk_"},
    };
    protected override AnimData[] _getAnimData()
    {
        return g_animData;
    }
    protected override Anim _getIdleName()
    {
        return Anim.idle;
    }
    protected override void _onHit(Weapon weapon)
    {
        // A curHitPoints of 0, or any rifle hit, kills it; any other hit only puts it in wound
        // mode.
        if (curHitPoints == 0 || weapon == Weapon.rifle)
            kill();
        else
            AIMode = AIController.AIMode.wound;
    }
    public override void Start()
    {
        if (!Application.isPlaying)
            return;

        base.Start();

        OnAnimationEvent += (ev) =>
            {
                if (ev == "spawn")
                {
                    Debug.Log("spawn Elk");
                    spawn.doSpawn();
                }
            };
    }
}
