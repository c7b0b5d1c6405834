/*
 * Spawns one FlyingBird at a time after a random delay between respawnTimeMin and respawnTimeMax,
 * and starts the next delay when that bird dies. As the bird's IAIWorld it gives no path, a unit
 * path scale, and empty handlers for the window, fade and event calls.
 */
using UnityEngine;
using AI;

class FlyBirdSpawn : MonoBehaviour, IAIWorld {

	public FlyingBird birdPrefab;
	public float spawnSizeY = 100f;
	public float respawnTimeMin = 2f;
	public float respawnTimeMax = 4f;

	/// <summary>
	/// A negative value means no spawn is pending; Update counts down only while it is positive.
	/// </summary>
	private float _spawnTimer = -1f;


	public Spline Path {
		get { return null; }
	}
	
	public Vector2 PathScale {
		get { return Vector2.one; }
	}

	// Use this for initialization
	void Start () {
		if(!Application.isPlaying)
			return;
	
		_spawnTimer = Random.Range(respawnTimeMin, respawnTimeMax);
	}

	private void _spawn() {
		var instance = Instantiate(birdPrefab.gameObject) as GameObject;
		var bird = instance.GetComponent<FlyingBird>();
		// A new delay starts only from this death handler, so the next bird is scheduled only
		// after the current one dies.
		bird.OnActorDead += (Actor a) => { 
			_spawnTimer = Random.Range(respawnTimeMin, respawnTimeMax);
		};
		bool fromLeft = ttExtensions.randomBool();
		
		Level.S.transform.addChildResetPRS(bird);
		// The height is random within a spawnSizeY band centred on the spawner; at y 0 with the
		// default 100 it falls between -50 and 50.
		var y = Random.Range(transform.position.y-spawnSizeY*0.5f, transform.position.y+spawnSizeY*0.5f);
	    // Places the bird 50 units beyond the ScreenRect width on the chosen side, then passes
	    // fromLeft to init.
	    bird.transform.position = new Vector3(fromLeft ? -Level.S.ScreenRect.width-50 : Level.S.ScreenRect.width+50, y, transform.position.z);
		bird.init(this, 0f, 0f, false, fromLeft, false);
		bird.respawn();
	}
	
	// Update is called once per frame
	void Update () {
		float dt = ttCore.GameTime.deltaTime;
		if(_spawnTimer > 0f) {
			_spawnTimer -= dt;
			if(_spawnTimer <= 0f) {
				_spawnTimer = -1f;
				_spawn();
			}
		}
	}
	
	public void openWindow() {}
	
	public void closeWindow(bool autoclose) {}
	
	public void onActorDead() {}

	public bool isSignalReady() { return true; }
	
	public void applyFade(float k) {}

	public void sendEvent(string e) {}
}
