using UnityEngine;

/// <summary>
/// A bird actor. Its clips all use the bird prefix, its idle is the plain idle, and it destroys its
/// own GameObject on death.
/// </summary>
class Loc1Bird : Actor {
#region Interface 'AnimData'

    static Actor.AnimData[] g_animData = new Actor.AnimData[] {
		new Actor.AnimData { prefix = "bird_" },
		new Actor.AnimData { name = Actor.Anim.action, prefix = "bird_" },
        new Actor.AnimData { name = Actor.Anim.hit, prefix = "bird_" },
        new Actor.AnimData { name = Actor.Anim.death, prefix = "bird_" },
        new Actor.AnimData { name = Actor.Anim.appear, prefix = "bird_" },
        new Actor.AnimData { name = Actor.Anim.run, prefix = "bird_" },
	};

    protected override Actor.AnimData[] _getAnimData() { return g_animData; }

    protected override Actor.Anim _getIdleName() { return Actor.Anim.idle; }

#endregion // Interface 'AnimData'

#region Interface Functions

    protected override void _onActorDead() {
        base._onActorDead();

        // hack
        GameObject.Destroy(gameObject);
    }

#endregion // Interface Functions

} // class 'Loc1Bird'
