/*
 * Walks along and dies. The death group is chosen from the weapon when _init runs: with the pistol
 * the thief takes the hit, runs away and dies; with any other weapon Task_HitRifle runs and then
 * death.
 */
using AI;
using Core;
using UnityEngine;

internal class ThiefController : AIController
{
    public override bool IsHalfSpawn
    {
        get
        {
            return false;
        }
    }

    protected override void _init(ref TaskGroup[] root)
    {
        // startup
        root[(int)AIMode.normal] = new TaskGroup()
            .add(new Task_Move(Actor.Anim.walk))
            .add(new Task_Die());

        // Compared once at init, so a later weapon change leaves the chosen death group in place.
        if (GameManager.S.player.currentWeapon == GameData.Weapon.pistol)
        {
            root[(int)AIMode.death] = new TaskGroup()
                .add(new Task_Hit())
                .add(new Task_Move(Actor.Anim.run))
                .add(new Task_Die());
        }
        else
        {
            root[(int)AIMode.death] = new TaskGroup()
                .add(new Task_HitRifle())
                .add(new Task_Die());
        }
    }

    public override void onShoot()
    {

    }
}
