/*
 * An Actor with three pig_ animation entries, in which the first leaves its name at the default
 * and the others are run and drop. It uses idle as its idle animation and destroys its GameObject
 * when the actor dies.
 */
using UnityEngine;
using AI;
using Core;

class Pig : Actor {	
	static AnimData[] g_animData = new AnimData[] {
		new AnimData{ 
			prefix="pig_"
		},
		new AnimData{ 
			name=Anim.run, 
			prefix="pig_"
		},
		new AnimData{ 
			name=Anim.drop,
			prefix="pig_"
		}
	};
	
	protected override Actor.AnimData[] _getAnimData() {
		return g_animData;
	}
	
	protected override Actor.Anim _getIdleName() {
		return Actor.Anim.idle;
	}
		
	protected override void _onActorDead() {
		Destroy(gameObject);
	}
}
