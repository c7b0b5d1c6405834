using UnityEngine;

/// <summary>
/// A cow dragged by a thief. It has only walk and run clips with the cow prefix, and its idle maps
/// to walk, so it keeps moving.
/// </summary>
class DraggedCow : DraggedAnimal {
#region Interface 'AnimData'

    static Actor.AnimData[] g_animData = new Actor.AnimData[] {
		new Actor.AnimData {
			name = Actor.Anim.walk,
			prefix = "cow_"
		},
        new Actor.AnimData {
			name = Actor.Anim.run,
			prefix = "cow_"
		},
	};

    protected override Actor.AnimData[] _getAnimData() { return g_animData; }

    protected override Actor.Anim _getIdleName() { return Actor.Anim.walk; }

#endregion // Interface 'AnimData'
} // class 'DraggedCow'
