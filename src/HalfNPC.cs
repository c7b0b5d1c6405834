/*
 * Supplies the animation table for a half-body NPC: appear and hide instead of jumps, an action
 * animation, and optional cheer and hit.
 */
using UnityEngine;

internal class HalfNPC : Actor {

	/// <summary>
	/// The one static array is returned to every HalfNPC by _getAnimData.
	/// </summary>
	static AnimData[] g_animData = new AnimData[] { 
		new AnimData(),
		new AnimData { name = Anim.appear },
		new AnimData { name = Anim.hide },
		new AnimData { name = Anim.cheer, optional = true },
		new AnimData { name = Anim.laugh },
		new AnimData { name = Anim.fire },
		new AnimData { name = Anim.action },
		new AnimData { name = Anim.hit, optional = true },
	};

	#region implemented abstract members of Actor

	override protected AnimData[] _getAnimData() {
		return g_animData;
	}

	override protected Anim _getIdleName() {
		return Anim.idle;
	}

	#endregion
}
