/*
 * Hand sprite attached to an Actor. When shown with autoFire it restarts its animation and aims at
 * once, and each frame while visible it re-aims its parent transform at the player's position, or
 * resets that rotation when rotateByDir is off. A "fire" animation event runs the subclass effect
 * and the owner's shoot sound.
 */
using UnityEngine;

abstract class ActorHand : MonoBehaviour 
{
	public enum Anim
	{
		hand_idle,
		hand_front,
		hand_side,
		hand_side_up,
		hand_side_down,
	}

	public Transform firePosition;
	public ISoundCharacter sound;
		
	public bool rotateByDir = true;
	public bool autoFire = true;
	public bool mirrorHand { get; set; }
	public float shootScale = 1.0f;

	protected tk2dSpriteAnimator _animator;
	MeshRenderer _renderer;
	protected Anim _anim;

	void Awake()
	{
		if(!Application.isPlaying)
			return;

		MirrorX = false;

		_animator = GetComponent<tk2dSpriteAnimator>();
		_renderer = GetComponent<MeshRenderer>();

		_animator.AnimationEventTriggered += (a, c, frame) => {
			if(c.frames[frame].eventInfo == "fire")	 // shoot event ?
			{
				if(Level.S != null)
				{
					_doFireEffect();
					if(sound != null)
						sound.playShootSound();
				}
			}
		};
	}

	public bool Visible {
		get { return _renderer.enabled; }
		set { 
			_renderer.enabled = value;
			if(value && autoFire) {
				doFire(Anim.hand_idle);
				_updateTM();
			}
		}
	}

	public bool MirrorX { get; set; }

	void _updateTM()
	{
		if(!rotateByDir) {
			resetDirection();
		}
		else {
			targetTo(Level.S.PlayerPlace.root.position);
		}
	}

	/// <summary>
	/// Rotates the parent to the angle of the vector from target to hand, negated when mirrored; a
	/// hand at (1, 0) aiming at the origin gets 0 degrees.
	/// </summary>
	public void targetTo(Vector3 target)
	{
		var diff = (transform.position - target).normalized;
		if(MirrorX)
			diff = -diff;
		
		float angleZ = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
		transform.parent.rotation = Quaternion.AngleAxis(angleZ, Vector3.forward);
	}

	public void resetDirection()
	{
		transform.parent.localRotation = Quaternion.identity;
	}

	protected abstract void _doFireEffect();
	
	/// <summary>
	/// Restarts the current clip from frame 0; the anim is only recorded for subclasses.
	/// </summary>
	public virtual void doFire(Anim anim)
	{
		_anim = anim;
		_animator.PlayFrom(0);
	}

	public virtual void resetAnim(Anim anim)
	{
		_anim = anim;
		_animator.Stop();
		_animator.SetFrame(0);
	}

	protected virtual void _onUpdate()
	{
		
	}

	public void Update()
	{
		if(!Visible)
			return;
		
		_updateTM();
		
		_onUpdate();
	}
}
