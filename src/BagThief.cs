/*
 * A thief carrying a bag. Start hides the bag sprite and picks one random item prefab together
 * with the walk sound at the same index. On a hit the bag is moved out from under the thief, shown
 * and animated, and it destroys itself when its animation completes. The chosen item is spawned at
 * the bag, and then the base hit handling runs.
 */
using UnityEngine;
using GameData;

class BagThief : BaseThief {
#region Inspector Settings

    public GameObject[] itemPrefab;
    public AudioClip[] itemWalkSound;

    public tk2dClippedSprite bag;

#endregion // Inspector Settings

#region Interface 'AnimData'

    static Actor.AnimData[] g_animData = new Actor.AnimData[] {
		new Actor.AnimData { name = Actor.Anim.walk, prefix = "thief_bag_" },
		new Actor.AnimData { name = Actor.Anim.hit, prefix = "thief_" },
		new Actor.AnimData { name = Actor.Anim.hit_rifle, prefix = "thief_" },
        new Actor.AnimData { name = Actor.Anim.run, prefix = "thief_" },
	};

    protected override Actor.AnimData[] _getAnimData() { return g_animData; }

    protected override Actor.Anim _getIdleName() { return Actor.Anim.walk; }

#endregion // Interface 'AnimData'

#region Interface Functions

    public override void Start() {
        base.Start();

        if (!Application.isPlaying) return;

        _bagRenderer = bag.GetComponent<MeshRenderer>();
        _bagRenderer.enabled = false;

        if (itemPrefab != null && itemPrefab.Length > 0) {
            int randomIndex = itemPrefab.randomIndex();
            _currentItem = itemPrefab[randomIndex];
            // The same random index is used for both arrays, so itemWalkSound needs at least as
            // many entries as itemPrefab.
            slWalk = itemWalkSound[randomIndex];
        }
    }

    protected override void _onHit(Weapon weapon) {
        // Moving the bag under the thief's parent keeps it alive when BaseThief destroys the
        // thief's GameObject on death.
        bag.gameObject.transform.parent = this.transform.parent;
    
        tk2dSpriteAnimator bagAnim = bag.GetComponent<tk2dSpriteAnimator>();
        _bagRenderer.enabled = true;
        _bagRenderer = null;
        bag = null;

        if (_currentItem != null) {
            // The item is spawned alive, 0.1 further along z than the bag.
            _spawnItem(bagAnim.gameObject.transform, _currentItem, false, 0.1f);
        }

        bagAnim.AnimationCompleted += 
            (animator, clip) => { 
                // The bag's GameObject is destroyed once any clip on its animator completes.
                GameObject.Destroy(bagAnim.gameObject);
            }; 
        bagAnim.Play();

        base._onHit(weapon);
    }

#endregion // Interface Functions

#region Internal

    MeshRenderer _bagRenderer;
    GameObject _currentItem = null;

#endregion // Internal

} // class 'BagThief'
