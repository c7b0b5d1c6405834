/*
 * Fires a bandit's hand. Each fire effect may damage the player and cue the laugh sound, then
 * spawns the side-fire particle effect at the hand's fire point, turned to match the hand's
 * facing.
 */
using UnityEngine;

internal class BanditHand : ActorHand {
	tk2dSpriteAttachPoint _attach;
	tk2dSpriteAttachPoint _attachP;

	#region implemented abstract members of ActorHand

	protected override void _doFireEffect() {
		if (canHitPlayer) {
			bool playerHit = Level.S.hitPlayer(1);
			if (sound != null) {
				sound.setBigLaughNext(playerHit);
			}
		}

		if (firePosition != null) {
			// The attach points are looked up once and cached. The parent's point is refreshed
			// before this one so that firePosition matches the current sprite frame when it is
			// read below.
			if (_attach == null) {
				_attach = transform.GetComponent<tk2dSpriteAttachPoint>();
			}
			if (_attachP == null) {
				_attachP = transform.parent.GetComponent<tk2dSpriteAttachPoint>();
			}
			if (_attachP != null) {
				_attachP.forceUpdate();
			}
			if (_attach != null) {
				_attach.forceUpdate();
			}

			Vector3 pos = firePosition.position;
			// A mirrored hand turns the effect +90 degrees about Z, and an unmirrored hand turns
			// it -90.
			Quaternion rot =
				firePosition.rotation
				* Quaternion.AngleAxis(mirrorHand ? 90 : -90, Vector3.forward);
			Vector3 scale =
				new Vector3(shootScale, shootScale, shootScale);
            GameManager.S.sfxManager.spawnInstant(pos,
			    rot,
			    GameManager.S.prefabs.banditFireSideFx,
                scale,
                Particles.SfxManager.SpawnPosition.sfxLayer);
		}
	}

	#endregion

    public bool canHitPlayer = true;
}
