/*
 * A thief that drags an animal on a rope. On Start in play mode it creates the animal from a
 * prefab as a sibling and lines the animal's rope point up with this thief's rope end. It then
 * gives the animal this thief's walk speed and facing and starts it. Each LateUpdate turns the
 * rope sprite toward the animal. A hit on the animal is passed to this thief through doHit. On a
 * hit the thief hides the rope, unsubscribes, kills the animal and drops it. Clipping is passed on
 * to the rope and to the animal while the animal is linked.
 */
#region Using Directives

using UnityEngine;

using ttCore;
using GameData;
using AI;

#endregion // Using Directives

class AnimalThief : BaseThief {
#region Inspector Settings

    public DraggedAnimal animalPrefab;

    public GameObject rope;
    public Transform ropeEnd;

#endregion // Inspector Settings

#region Interface 'AnimData'

    /// <summary>
    /// Only the walk clip uses the dragging prefix; hit, rifle hit and run share the plain thief
    /// clips.
    /// </summary>
    static Actor.AnimData[] g_animData = new Actor.AnimData[] {
		new Actor.AnimData { name = Actor.Anim.walk, prefix = "thief_drag_" },
		new Actor.AnimData { name = Actor.Anim.hit, prefix = "thief_" },
		new Actor.AnimData { name = Actor.Anim.hit_rifle, prefix = "thief_" },
        new Actor.AnimData { name = Actor.Anim.run, prefix = "thief_" },
	};

    protected override Actor.AnimData[] _getAnimData() { return g_animData; }

    /// <summary>
    /// Idle maps to walk, so a thief that is standing still still shows the dragging walk.
    /// </summary>
    protected override Actor.Anim _getIdleName() { return Actor.Anim.walk; }

#endregion // Interface 'AnimData'

#region Interface Functions

    public override void Start() {
		base.Start();

        // are we editing?
        if (!Application.isPlaying) return;

        // Both lookups run only in play mode, so in the editor _ropeClip and _animal stay null and
        // the later null checks skip them.
        _ropeClip = rope.GetComponent<tk2dClippedSprite>();

        GameObject animal = Instantiate(animalPrefab.gameObject) as GameObject;
        _animal = animal.GetComponent<DraggedAnimal>();

        animal.transform.parent = this.transform.parent;
        animal.alignAs(this.gameObject);

        // correct animal position
        {
            Vector3 animalRopePos = _animal.rope.localPosition;
            Vector3 ropeEndPos = ropeEnd.localPosition;
            // The animal moves sideways by the gap between the two rope points, for example x 100
            // + ropeEnd 10 - animal rope 4 = 106.
            animal.transform.setX(animal.transform.localPosition.x + ropeEndPos.x - animalRopePos.x);
        }

        _animal.walkSpeed = this.walkSpeed;

        // Autostart is off, so the animal begins only through the explicit init and respawn. It
        // takes MirrorX from this thief.
        _animal.autostart = false;
        _animal.init(null, 0, 0, false, MirrorX);
        _animal.respawn();

        _animal.OnHit += _animal_OnHit;
    }

    void _animal_OnHit() {
        this.doHit(transform.position, Weapon.none);
    }

    public void LateUpdate() {
        if (_animal == null) return;

        // Correct rope angle
        Vector3 animalRopePos = _animal.rope.position;
        Vector3 ropePos = rope.transform.position;

        Vector3 delta = animalRopePos - ropePos;
        // Atan2 of the gap between the rope points gives the rope's heading in degrees, for
        // example a gap of (1, 1) gives 45.
        float angle = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;

        rope.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }

    protected override void _onHit(Weapon weapon) {
        base._onHit(weapon);

        rope.GetComponent<MeshRenderer>().enabled = false;

        _animal.resetClipping();
        _animal.OnHit -= _animal_OnHit;
        // The animal is mirrored when the thief stands in the left half of the screen, measured by
        // local x against half the screen width.
        _animal.MirrorX = transform.localPosition.x < Level.S.ScreenRect.width / 2.0f;
        _animal.kill();
        // With the field null, LateUpdate and setClippingX leave the animal alone from here on.
        _animal = null;
    }

    public override void setClippingX(float globalX, bool flipClipping = false) {
        base.setClippingX(globalX, flipClipping);

        if (_ropeClip != null) {
            // The rope is clipped between its own x position and the requested global x.
            this.clipSpriteTo(_ropeClip, _ropeClip.transform.position.x, globalX, flipClipping);
        }
        if (_animal != null) {
            _animal.setClippingX(globalX, flipClipping);
        }
    }

#endregion // Interface Functions

#region Internal

    tk2dClippedSprite _ropeClip;
    DraggedAnimal _animal;

#endregion Internal

} // class 'AnimalThief'
