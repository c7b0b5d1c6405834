/*
 * Swings the object about its Z axis with an envelope that rises from 0 to 1 over animTime and
 * plays sHit each cycle. It replays while looped, or while a count set by play remains.
 */
using UnityEngine;

class HitAnimation : MonoBehaviour {
	
	public bool			looped;
	public float		animTime = 0.5f;
	public AudioClip	sHit;
	public float		turnAngle = 90f;
	
	private ttCore.EnvelopeF	_animK = new ttCore.EnvelopeF();
	private int 				_totalCount;
	
	void Start() {
		if(!Application.isPlaying)
			return;
	}
	
	void Update() {
		if(!IsPlaying)
			return;
		
		_animK.TimePass(ttCore.GameTime.deltaTime);
		// The sine makes the swing go out and back: an envelope value of 0 or 1 gives 0 degrees,
		// and 0.5 gives sin 1, so the full turnAngle.
		var x = Mathf.SmoothStep(0f, 1f, Mathf.Sin(_animK.Get()*Mathf.PI));
		transform.localRotation = Quaternion.AngleAxis(x*turnAngle, Vector3.forward);
		
		// The count is checked before it drops, so forceCount 2 gives two replays after the first
		// cycle, while the default -1 gives none unless looped.
		if(looped || _totalCount>0)
			if(_animK.JustFinished()) {
				_totalCount--;
				_play();
			}
	}
	
	public bool IsPlaying {
		get { return _animK.IsFading(); }
	}
	
	public void play(bool restart=false, int forceCount=-1) {
		if(IsPlaying && !restart)
			return;

		_totalCount = forceCount;
		_play();
	}
	
	private void _play() {
		// Snaps the envelope to 0 before starting the ramp to 1, so each cycle starts from the
		// rest angle.
		_animK.SetWithTime(0f, 0f);
		_animK.SetWithTime(1f, animTime);
		GameManager.S.prefabs.playOneShot(sHit);
	}
	
	public void stop() {
		_animK.SetWithTime(0f, 0f);
		transform.localRotation = Quaternion.AngleAxis(0f, Vector3.forward);
	}
}
