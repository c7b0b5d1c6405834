/*
 * Keeps the object active only while the level's night state equals nightModeEnabled, checked at
 * Start and on each night-mode change.
 */
using UnityEngine;
using Core;

class NightModeEnable : MonoBehaviour {

	public bool nightModeEnabled = true;

	// Use this for initialization
	void Start () {
		Level.S.OnNightModeEnabled += (e) => {
			gameObject.SetActive(nightModeEnabled == e);
		};
		
		gameObject.SetActive(nightModeEnabled == Level.S.IsNight);
	}
}
