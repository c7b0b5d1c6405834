/*
 * Supplies the animation table and idle animation for a full-body bandit; unlike FullNPC it adds
 * wound, has an optional fireSide and requires cheer and hit.
 */
using UnityEngine;

internal class FullBandit : Actor {

	static AnimData[] g_animData = new AnimData[] { 
		new AnimData(),
		new AnimData { name = Anim.jumpUp },
		new AnimData { name = Anim.jumpFly },
		new AnimData { name = Anim.jumpDown },
		new AnimData { name = Anim.cheer },
		new AnimData { name = Anim.laugh },
		new AnimData { name = Anim.fire },
		new AnimData { name = Anim.fireSide, optional = true },
		new AnimData { name = Anim.hit },
		new AnimData { name = Anim.wound },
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
