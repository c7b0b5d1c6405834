/*
 * Supplies a dancing actor's animation table, picking a longer set of dance clips when the player
 * holds the rifle, and adds a sound to hit handling. The Actor base reads the table and idle clip
 * through the two overrides. Hit tests reach onHitTest, which plays the wound clip before handing
 * over to the base.
 */
using UnityEngine;
using AI;
using GameData;

class GogoGirl : Actor
{
    static AnimData[] g_animData =
    {
        new AnimData{prefix = "gogo_"},
        new AnimData{name = Anim.appear, prefix = "gogo_"},
        new AnimData{name = Anim.hide, prefix = "gogo_"},
        new AnimData{name = Anim.dance1, prefix = "gogo_"},
        new AnimData{name = Anim.dance2, prefix = "gogo_"},
        new AnimData{name = Anim.dance3, prefix = "gogo_"},
        new AnimData{name = Anim.dance4, prefix = "gogo_"},
        new AnimData{name = Anim.dance5, prefix = "gogo_"},
    };

    /// <summary>
    /// Same layout as g_animData plus four more dance entries; every entry shares the gogo_ prefix
    /// and the first sets only the prefix.
    /// </summary>
    static AnimData[] g_animDataRifle =
    {
        new AnimData{prefix = "gogo_"},
        new AnimData{name = Anim.appear, prefix = "gogo_"},
        new AnimData{name = Anim.hide, prefix = "gogo_"},
        new AnimData{name = Anim.dance1, prefix = "gogo_"},
        new AnimData{name = Anim.dance2, prefix = "gogo_"},
        new AnimData{name = Anim.dance3, prefix = "gogo_"},
        new AnimData{name = Anim.dance4, prefix = "gogo_"},
        new AnimData{name = Anim.dance5, prefix = "gogo_"},
        new AnimData{name = Anim.dance6, prefix = "gogo_"},
        new AnimData{name = Anim.dance7, prefix = "gogo_"},
        new AnimData{name = Anim.dance8, prefix = "gogo_"},
        new AnimData{name = Anim.dance9, prefix = "gogo_"},
    };

    protected override AnimData[] _getAnimData()
    {
        // The player's weapon is read on every call, so the table returned follows the weapon held
        // at that moment.
        if (GameManager.S.player.currentWeapon == Weapon.rifle)
            return g_animDataRifle;

        return g_animData;
    }
    protected override Anim _getIdleName()
    {
        return Anim.idle;
    }
    public override void onHitTest(Vector3 point, GameData.Weapon weapon, GameObject obj)
    {
        if (sWound != null)
            GameManager.S.prefabs.playOneShot(sWound, false);

        base.onHitTest(point, weapon, obj);
    }
}
