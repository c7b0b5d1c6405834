/*
 * A bandit that drinks at the barrel. It has five fire variants and an action clip given length 2.
 * In play mode it plays the drink sound whenever its animation raises the "snd_drink" event. It
 * destroys its own GameObject on death.
 */
#region Using Directives

using UnityEngine;
using ttCore;

#endregion // Using Directives

class Loc1AlkBandit : Actor {
#region Inspector Settings

    public AudioClip sDrink;

#endregion // Inspector Settings

#region Interface 'AnimData'

    /// <summary>
    /// None of these entries sets a prefix, unlike the other actors. The first entry is left fully
    /// default.
    /// </summary>
    static Actor.AnimData[] g_animData = new Actor.AnimData[] {
        new Actor.AnimData(),
        new Actor.AnimData { name = Actor.Anim.idle2 },
        new Actor.AnimData { name = Actor.Anim.appear },
        new Actor.AnimData { name = Actor.Anim.hide },
        new Actor.AnimData { name = Actor.Anim.cheer },
        new Actor.AnimData { name = Actor.Anim.laugh },
        new Actor.AnimData { name = Actor.Anim.fire },
        new Actor.AnimData { name = Actor.Anim.fire2 },
        new Actor.AnimData { name = Actor.Anim.fire3 },
        new Actor.AnimData { name = Actor.Anim.fire4 },
        new Actor.AnimData { name = Actor.Anim.fire5 },
        new Actor.AnimData { name = Actor.Anim.action, length = 2 }
	};

    protected override Actor.AnimData[] _getAnimData() { return g_animData; }

    protected override Actor.Anim _getIdleName() { return Actor.Anim.idle; }

#endregion // Interface 'AnimData'

#region Interface Functions

    public override void Start() {
		// Here the edit-mode check comes before base.Start, so in the editor the base setup is
		// skipped as well.
		if (!Application.isPlaying) return;
        
        base.Start();

        OnAnimationEvent += delegate(string ev) {
            if (ev == "snd_drink") {
                // The sound plays one shot per event, keyed on the exact event string.
                GameManager.S.prefabs.playOneShot(sDrink);
            }
        };
	}

    protected override void _onActorDead() {
        base._onActorDead();

        // hack
        GameObject.Destroy(gameObject);
    }

#endregion // Interface Functions

} // class 'Loc1AlkBandit'
