/*
 * Runs a destructible door. On level 0 it only disables input on its child items and skips the
 * rest of setup. On other levels, destroying it plays the crush animation and finishes the
 * lv2_ambar tutorial stage, and a completed animation marks it opened and activates its joke.
 */
using GameData;
using UnityEngine;

class AmbarDoor : DestructableRoot, IOnceOpenedDoor
{
    tk2dSpriteAnimator _animator;
	public AudioClip sFallBegin;
	public Transform tutorialTarget;

    bool _isOpened = false;

    public bool IsOpened { get { return _isOpened; } }
	
	public override void Start()
	{
	    if (!Application.isPlaying)
	    {
	        return;
	    }

	    base.Start();

        if (Level.S.currentLevel == 0)
        {
            foreach (var item in _childItems)
            {
                item.inputEnabled = false;
            }
            return;
        }

		_animator = GetComponent<tk2dSpriteAnimator>();
		// Runs whenever any animation on this animator completes, such as the door_crush clip
		// played in _onDestroyed.
		_animator.AnimationCompleted += (a, c) =>
		{
		    _isOpened = true;
			GetComponent<JokeInfo>().activateJoke();
		};

		Level.S.tutorial.onJokeActivation += (stage) =>
		{
			if (stage == Player.TutorialStage.lv2_ambar)
			{
				TutorialPanel.S.showAndLink(tutorialTarget, TutorialPanel.Mode.press, 5);
				return true;
			}
			return false;
		};
	}

	protected override void _onDestroyed()
	{
		_animator.Play("door_crush");
		Level.S.tutorial.completeStage(Player.TutorialStage.lv2_ambar);
		GameManager.S.prefabs.playOneShot(sFallBegin);
		base._onDestroyed();
	}
}
