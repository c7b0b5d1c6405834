using UnityEngine;
using GameData;

/// <summary>
/// A thief carrying a chicken. It uses its own walk clip and the shared thief clips for the rest.
/// When hit, it drops the chicken as an item.
/// </summary>
class ChickenThief : BaseThief {
#region Inspector Settings

    public GameObject chickenPrefab;

#endregion // Inspector Settings

#region Interface 'AnimData'

    static Actor.AnimData[] g_animData = new Actor.AnimData[] {
		new Actor.AnimData {
			name = Actor.Anim.walk,
			prefix = "thief_chicken_"
		},
		new Actor.AnimData {
			name = Actor.Anim.hit,
			prefix = "thief_"
		},
		new Actor.AnimData {
			name = Actor.Anim.hit_rifle,
			prefix = "thief_"
		},
        new Actor.AnimData {
			name = Actor.Anim.run,
			prefix = "thief_"
		},
	};

    protected override Actor.AnimData[] _getAnimData() { return g_animData; }

    protected override Actor.Anim _getIdleName() { return Actor.Anim.walk; }

#endregion // Interface 'AnimData'

#region Interface Functions

    protected override void _onHit(Weapon weapon) {
        // The chicken is spawned at the thief, 0.1 further along z, and killed at once, before the
        // base hit handling runs.
        _spawnItem(transform, chickenPrefab, true, 0.1f);

        base._onHit(weapon);
    }

#endregion // Interface Functions
} // class 'ChickenThief'
