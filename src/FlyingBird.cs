/*
 * An Actor that uses bird_ death and run animations, treats run as its idle, and destroys its
 * GameObject after the base death handling.
 */
using UnityEngine;
using AI;

class FlyingBird : Actor {
	static AnimData[] g_animData = new AnimData[] {
		new AnimData{ 
			name=Anim.death, 
			prefix="bird_"
		},
		new AnimData{ 
			name=Anim.run, 
			prefix="bird_"
		}
	};

	protected override Actor.AnimData[] _getAnimData() {
		return g_animData;
	}
	
	protected override Actor.Anim _getIdleName() {
		return Actor.Anim.run;
	}
		
	protected override void _onActorDead() {
		base._onActorDead();
		Destroy(gameObject);
	}
}
