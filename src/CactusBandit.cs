/*
 * A bandit that appears from behind a cactus. When a destructable it listens to is about to be
 * destroyed, its AI switches to action mode. It destroys its own GameObject on death. On level 0
 * it removes itself at Start.
 */
using UnityEngine;
using GameData;

class CactusBandit : Actor, IDestructableListener {
#region Interface 'AnimData'

    static Actor.AnimData[] g_animData = new Actor.AnimData[] {
		new Actor.AnimData { prefix = "cactus_" },
        new Actor.AnimData { name = Actor.Anim.appear, prefix = "cactus_" },
		new Actor.AnimData { name = Actor.Anim.hide, prefix = "cactus_" },
		new Actor.AnimData { name = Actor.Anim.laugh, prefix = "cactus_" },
		new Actor.AnimData { name = Actor.Anim.fire, prefix = "cactus_" },
		new Actor.AnimData { name = Actor.Anim.open_pistol, prefix = "cactus_" },
		new Actor.AnimData { name = Actor.Anim.open_rifle, prefix = "cactus_" },
		new Actor.AnimData { name = Actor.Anim.run, prefix = "cactus_" },
		new Actor.AnimData { name = Actor.Anim.hit, prefix = "cactus_" },
	};

    protected override Actor.AnimData[] _getAnimData() { return g_animData; }

    protected override Actor.Anim _getIdleName() { return Actor.Anim.idle; }

#endregion // Interface 'AnimData'

#region Interface Functions

    public void onBeforeDestroyed(GameObject obj) {
    
        // Losing the watched object switches the AI straight into action mode.
        AIMode = AIController.AIMode.action;
    }

    protected override void _onActorDead() {
        base._onActorDead();

        // hack:
        GameObject.Destroy(gameObject);
    }

    public override void Start() {
        base.Start();

        // On level 0 the bandit destroys itself right after the base Start.
        if (Level.S.currentLevel == 0) {
            GameObject.Destroy(gameObject);
        }
    }

#endregion // Interface Functions

} // class 'CactusBandit'
