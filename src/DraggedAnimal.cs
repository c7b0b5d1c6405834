#region Using Directives

using UnityEngine;

#endregion // Using Directives

/// <summary>
/// A base class for animals dragged on a rope. The rope marks where the rope attaches, hits only
/// raise OnHit, and death destroys the GameObject.
/// </summary>
abstract class DraggedAnimal : Actor {
    public Transform rope; // connection with thief, rope end

    public delegate void AnimalHitEvent();
    public event AnimalHitEvent OnHit;

    protected override void _onActorDead() {
        base._onActorDead();

        // hack
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// base._onHit is not called, so hit handling is left to OnHit subscribers.
    /// </summary>
    protected override void _onHit(GameData.Weapon weapon) {
        if (OnHit != null) OnHit();
    }
} // class 'DraggedAnimal'
