/*
 * Animation table for a rifle variant of the dancing actor: the same twelve entries as the rifle
 * table in GogoGirl, under the gogo_r_ prefix, with idle as the idle clip.
 */
using UnityEngine;
using AI;
using GameData;

class GogoGirlRifle : Actor
{
    /// <summary>
    /// Unlike GogoGirl, this table is fixed and does not depend on the current weapon.
    /// </summary>
    static AnimData[] g_animData =
    {
        new AnimData{prefix = "gogo_r_"},
        new AnimData{name = Anim.appear, prefix = "gogo_r_"},
        new AnimData{name = Anim.hide, prefix = "gogo_r_"},
        new AnimData{name = Anim.dance1, prefix = "gogo_r_"},
        new AnimData{name = Anim.dance2, prefix = "gogo_r_"},
        new AnimData{name = Anim.dance3, prefix = "gogo_r_"},
        new AnimData{name = Anim.dance4, prefix = "gogo_r_"},
        new AnimData{name = Anim.dance5, prefix = "gogo_r_"},
        new AnimData{name = Anim.dance6, prefix = "gogo_r_"},
        new AnimData{name = Anim.dance7, prefix = "gogo_r_"},
        new AnimData{name = Anim.dance8, prefix = "gogo_r_"},
        new AnimData{name = Anim.dance9, prefix = "gogo_r_"},
    };

    protected override AnimData[] _getAnimData()
    {
        return g_animData;
    }
    protected override Anim _getIdleName()
    {
        return Anim.idle;
    }
}
