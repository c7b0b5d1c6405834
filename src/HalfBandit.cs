/*
 * Supplies the animation table for a half-body bandit, using appear and hide in place of the jump
 * animations, with fireSide optional and wound required.
 */
using UnityEngine;

internal class HalfBandit : Actor {

	static AnimData[] g_animData = new AnimData[] { 
		new AnimData(),
		new AnimData { name = Anim.appear },
		new AnimData { name = Anim.hide },
		new AnimData { name = Anim.cheer },
		new AnimData { name = Anim.laugh },
		new AnimData { name = Anim.fire },
		new AnimData { name = Anim.fireSide, optional = true },
		new AnimData { name = Anim.hit, },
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
