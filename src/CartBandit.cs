using UnityEngine;
using GameData;

/// <summary>
/// A bandit in a cart. It switches its AI to action mode when a destructable it listens to is about
/// to be destroyed, and it destroys its own GameObject once the actor is dead.
/// </summary>
class CartBandit : Actor, IDestructableListener {
#region Interface 'AnimData'

    static Actor.AnimData[] g_animData = new Actor.AnimData[] {
		new Actor.AnimData { prefix = "cart_b_" },
        new Actor.AnimData { name = Actor.Anim.appear, prefix = "cart_b_" },
		new Actor.AnimData { name = Actor.Anim.hide, prefix = "cart_b_" },
		new Actor.AnimData { name = Actor.Anim.fire, prefix = "cart_b_" },
		new Actor.AnimData { name = Actor.Anim.open, prefix = "cart_b_" },
		new Actor.AnimData { name = Actor.Anim.run, prefix = "cart_b_" },
		new Actor.AnimData { name = Actor.Anim.hit, prefix = "cart_b_" },
	};

    protected override Actor.AnimData[] _getAnimData() { return g_animData; }

    protected override Actor.Anim _getIdleName() { return Actor.Anim.idle; }

#endregion // Interface 'AnimData'

#region Interface Functions

    public void onBeforeDestroyed(GameObject obj) {
        AIMode = AIController.AIMode.action;
    }

    protected override void _onActorDead() {
        base._onActorDead();

        // hack:
        GameObject.Destroy(gameObject);
    }

#endregion // Interface Functions

} // class 'CartBandit'
