/*
 * Forwards hits to the IUserIntractive on rediectTo while the redirect is enabled. While it is on,
 * the Destructable's own input is off, so hits go to one handler or the other.
 */
using UnityEngine;
using Core;

[RequireComponent (typeof (Destructable))]
class InputRedirect : MonoBehaviour, IUserIntractive {
	public GameObject		rediectTo;
	private Destructable	_destructable;
	public bool				enableRedirectInit = true;

	private bool			_enabled = true;

	public Destructable GetDestructable {
		get { return _destructable; }
	}
	
	void Start() {
		if(!Application.isPlaying)
			return;
		
		_destructable = GetComponent<Destructable>();
		// Assigns through the property so the Destructable's input flag is set to match.
		EnableRedirect = enableRedirectInit;
	}


	public bool EnableRedirect {
		get { return _enabled; }
		set {
			_enabled=value;
			// Before Start finds the Destructable, only the flag is stored.
			if(_destructable!=null)
				_destructable.inputEnabled=!value;
		}
	}

	#region IUserIntractive implementation

	public void onHitTest(Vector3 point, GameData.Weapon weapon, GameObject obj) {
		if(_enabled && rediectTo!=null)
			rediectTo.GetComponentI<IUserIntractive>().onHitTest(point, weapon, obj);
	}
	#endregion
}
