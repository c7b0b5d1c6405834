/*
 * Raises OnDestroy once when the thing it watches is destroyed. It picks the first of Building,
 * Destructable, DestructableRoot or Loc3Layer found on its object. Without any of them, it waits
 * until every child DestructableRoot has been destroyed.
 */
using UnityEngine;
using System;

class LevelItem : MonoBehaviour {
	private int 	_objCount;
	private bool	_isAlive = true;
	
	public Action<LevelItem> OnDestroy;

	public void kill() {
		// Later kill calls do nothing, so OnDestroy fires at most once.
		if (!_isAlive) {
			return;
		}
		_isAlive = false;

		if (OnDestroy != null) {
			OnDestroy(this);
		}
	}

	// Use this for initialization
	void Start () {
		if(!Application.isPlaying)
			return;
		
		var buildingComp = GetComponent<Building>();
		var dstr = GetComponent<Destructable>();
		var dstrRoot = GetComponent<DestructableRoot>();
		var loc3Layer = GetComponent<Loc3Layer>();
		
		if(buildingComp != null) {
			buildingComp.OnDestroy += (Building building) => { kill();	};
		} else if(dstr != null) {
			dstr.OnDestroy += (Destructable destr) => { kill(); return false; };
		} else if(dstrRoot != null) {
			dstrRoot.OnDestroy += (DestructableRoot destr) => { kill(); };
		} else if(loc3Layer != null) {
			loc3Layer.OnDestroy += (Loc3Layer locLayer) => { kill(); };
		} else {
			// With three child roots, kill runs after the third one's OnDestroy. With none, the
			// count starts at 0, and kill never runs from here.
			var lItems = GetComponentsInChildren<DestructableRoot>();
			_objCount = lItems.Length;
			foreach(DestructableRoot item in lItems) {
				item.OnDestroy += (DestructableRoot destr) => { 
					_objCount--; 
					if(_objCount == 0) kill();
				};
			}
		}
	}
}
