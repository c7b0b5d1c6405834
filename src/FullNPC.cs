/*
 * Supplies the animation table and idle animation for a full-body NPC; unlike FullBandit it has an
 * action animation, no fireSide or wound, and optional cheer and hit.
 */
using UnityEngine;

internal class FullNPC : Actor {

	static AnimData[] g_animData = new AnimData[] { 
		new AnimData(),
		new AnimData { name = Anim.jumpUp },
		new AnimData { name = Anim.jumpFly },
		new AnimData { name = Anim.jumpDown },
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
