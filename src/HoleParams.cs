/*
 * Collects hole objects added to this object and, for the explode and explodeWindow types, spawns
 * small fragments at each new hole. When this object is destroyed, each hole is hidden and then
 * unlocked back into its pool or destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using Particles;
using Core;

class HoleParams : MonoBehaviour {
	public enum DestroyType {
		explode,
		explodeWindow,
		explodeCactus,
		explodeBottle
	}
	
	public DestroyType destroyType;
	public Vector2 scale = Vector2.one;
	private List<GameObject> holes = new List<GameObject>(2);
	public float explosionScale = 1f;

	public SfxManager.PartsColor partsColor = SfxManager.PartsColor.medium;
	public int 	smallParticlesMin = 1;
	public int	smallParticlesMax = 3;
	public float partsScale = 1f;
	
	
	void OnDestroy() {
		foreach(var t in holes) {
			if(t==null)
				continue;
			var po = t.GetComponent<PoolObject>();
			t.setVisible(false);
			// Holes that have no pool are destroyed here.
			if(po!=null && po.pool!=null)
				po.pool.unlockObj(t);
			else
				Destroy(t);
		}
		holes.Clear();
	}
	
	public void addHole(GameObject hole) {
		SfxManager sfx = GameManager.S.sfxManager;
		// explodeCactus and explodeBottle spawn no fragments here; the hole is still recorded.
		switch(destroyType) {
		case DestroyType.explode:
		case DestroyType.explodeWindow:
			sfx.spawnFragmentsSmall(hole.transform.position, SfxManager.SpawnPosition.sfxLayer, smallParticlesMin, smallParticlesMax, partsScale);
			break;
		}
		holes.Add(hole);
	}
}
