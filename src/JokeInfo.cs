/*
 * Records a joke as opened in the current level, either on any hit when onClick is set or by a
 * direct activateJoke call.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;

class JokeInfo : MonoBehaviour, IUserIntractive {

	public bool onClick;
	public GameConstants.JokeName jokeName = GameConstants.JokeName.UNDEFINED;
	
	// Use this for initialization
	void Start () {
	
	}
	
	public void onHitTest (Vector3 point, GameData.Weapon weapon, GameObject obj) {
		if(onClick)
			activateJoke();
	}
	
	public void activateJoke() {
		Debug.Log("JOKE ACIVATED: "+jokeName);
		List<GameConstants.JokeName> jokes = Level.S.openedJokes;
		// The joke is added only if the level has not opened it yet and the player has not opened
		// it for the current weapon.
		if(jokes.IndexOf(jokeName) < 0 && GameManager.S.player.openedJokes(GameManager.S.player.currentWeapon).IndexOf(jokeName) < 0) {
			Debug.Log("JOKE OPENED: "+jokeName);
			jokes.Add(jokeName);
		}
	}
}
