/*
 * Tracks the Destructable parts under this object, excluding its own, and removes them one per
 * hit, or all at once when destroyAllShotgun is set and the player holds the rifle. Once the list
 * empties, _onDestroyed turns off destroyPlace spawning, tells the listener's
 * IDestructableListener, then raises OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

class DestructableRoot : MonoBehaviour {
	public GameObject	listener;
	public bool			destroyAllShotgun;

	protected List<Destructable> _childItems;

	public int RemainItems { 
		get { return _childItems.Count; }
	}

	public Action<DestructableRoot>	OnDestroy;
	public SpawnPlace				destroyPlace;

	public virtual void Awake()	{
		if(!Application.isPlaying)
			return;
		
		_childItems = new List<Destructable>(GetComponentsInChildren<Destructable>());

		// GetComponentsInChildren also returns a Destructable on this object itself, so that one
		// is taken out of the list.
		Destructable myDestr = _childItems.Find(x => x.gameObject == gameObject);
		if (myDestr != null) {
			_childItems.Remove(myDestr);
		}
		
		// Sorts by name, descending, so killNext, which takes from the end, kills parts in
		// ascending name order: parts "a", "b", "c" sort to c, b, a, and "a" dies first.
		_childItems.Sort((Destructable a, Destructable b) => { return b.name.CompareTo(a.name); } );
	}
	
	// Use this for initialization
	public virtual void Start () {
	}
	
	public void onHitTest (Destructable part, GameData.Weapon weapon, GameObject obj) {
		if(_childItems.Count == 0)
			return;
		
		if(destroyAllShotgun && GameManager.S.player.currentWeapon==GameData.Weapon.rifle)
			killAll();
		else
			killNext();
	}
	
	public void killAll() {
		if(destroyPlace!=null)
			destroyPlace.SpawnEnabled=false;
		
		foreach(Destructable item in _childItems) {
			item.kill();
		}
		
		_childItems.Clear();
		_onDestroyed();
	}
	
	public void killNext() {
		if(_childItems.Count==0)
			return;
		
		if(destroyPlace!=null && destroyPlace.SpawnEnabled)
			destroyPlace.SpawnEnabled=false;
		
		// Removes the item before killing it, so the list no longer holds it when kill runs.
		var item = _childItems[_childItems.Count-1];
		_childItems.RemoveAt(_childItems.Count-1);
		item.kill();
		
		if(_childItems.Count == 0)
			_onDestroyed();
	}
	
	protected virtual void _onDestroyed() {
		if(destroyPlace!=null && destroyPlace.SpawnEnabled)
			destroyPlace.SpawnEnabled=false;
		
		if(listener!=null) {
			var l = listener.GetComponentI<IDestructableListener>();
			if(l!=null)
				l.onBeforeDestroyed(gameObject);
		}
		
		if(OnDestroy!=null)
			OnDestroy(this);
	}
}
