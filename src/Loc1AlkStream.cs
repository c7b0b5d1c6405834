using UnityEngine;

/// <summary>
/// A stream animation that is hidden at Start. play shows it, runs "alk_start" and then loops
/// "alk_cycle" with a looped sound. stop runs "alk_end", which hides the stream and stops the
/// sound.
/// </summary>
class Loc1AlkStream : MonoBehaviour {
#region Inspector Settings

    public AudioClip sAction;

#endregion // Inspector Settings

#region Interface 'GameObject'

    void Start() {
        // NOP if we're editing;
		if (!Application.isPlaying) return;

        _sprite = GetComponent<tk2dSprite>();
        _animator = GetComponent<tk2dSpriteAnimator>();
        _sprite.setVisible(false);

        _animator.AnimationCompleted += (animator, clip) => {
            if (clip.name == "alk_start") {
                _animator.PlayFrom("alk_cycle", 0);
            } else if (clip.name == "alk_end") {
                _sprite.setVisible(false);
                this.stopLoopedSound2D();
            }
        };
	}

#endregion // Interface 'GameObject'

#region Interface Functions

    public void play() {
        _sprite.setVisible(true);
        _animator.PlayFrom("alk_start", 0);
        this.playLoopedSound2D(sAction);
    }

    public void stop() {
        // If the animator is not playing, stop does nothing and the sprite and sound stay as they
        // are.
        if (_animator.Playing) {
            _animator.PlayFrom("alk_end", 0);
        }
    }
#endregion // Interface Functions

#region Intenral

    tk2dSprite _sprite;
    tk2dSpriteAnimator _animator;

#endregion Internal
} // class 'Loc1AlkStream'
