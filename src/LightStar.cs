/*
 * Pulses the sprite's scale. After a random delay from animDelay, it grows toward animScale times
 * the original size for the first half of animTime and shrinks back for the second half. Then it
 * restores the exact scale and draws a new delay.
 */
using UnityEngine;

class LightStar : MonoBehaviour {
	
	public float animScale = 2f;
	public float animTime = 1f;
	public Vector2 animDelay = new Vector2(2f, 5f);
	
	private Vector3 _scale;
	private Vector3 _targetScale;
	private float _delayTimer = -1f;
	private float _animTimer = -1f;
	
	private tk2dSprite	_sprite;
	
	// Use this for initialization
	void Start () {
		if(!Application.isPlaying)
			return;
		
		_delayTimer = animDelay.randomRange();
		_animTimer = -1f;
		_sprite = GetComponent<tk2dSprite>();
		_scale = _sprite.scale;
		_targetScale = _scale*animScale;
	}

	// Update is called once per frame
	void Update () {
		if(!Application.isPlaying)
			return;
		// The delay and the pulse timers take turns, and -1 marks the one that is idle.
		if(_delayTimer>0) {
			_delayTimer-=ttCore.GameTime.deltaTime;
			if(_delayTimer>0)
				return;
			_animTimer = animTime;
			_delayTimer = -1f;
		}
		if(_animTimer < 0)
			return;
		
		_animTimer-=ttCore.GameTime.deltaTime;
		if(_animTimer <= 0) {
			_animTimer = -1f;
			_sprite.scale = _scale;
			_delayTimer = animDelay.randomRange();
			return;
		}
		// k runs from 0 to 2: with animTime 1, a timer of 0.75 gives k 0.5, halfway to the target,
		// and 0.25 gives k 1.5, halfway back.
		float k = (1f-_animTimer/animTime)*2;
		Vector3 s;
		if(k <= 1)
			s = Vector3.Lerp(_scale, _targetScale, k);
		else
			s = Vector3.Lerp(_targetScale, _scale, k-1);
		_sprite.scale = s;
	}
}
