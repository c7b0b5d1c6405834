/*
 * Makes the player hero sit down when input and the tutorial allow it.
 */
using UnityEngine;

class SitdownArea : MonoBehaviour {
	public void Start () {
	}

    public void onClick() {
        if (Level.S.CanUserInput && Level.S.tutorial.canSitDown) {
            Level.S.playerHero.sitDown();
        }
    }
}
