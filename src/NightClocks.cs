/*
 * A clock that switches the level between day and night. A hit with any other weapon plays
 * clock_on or clock_off, and that clip's frame events set night or day. A rifle hit flips the
 * state at once and kills the Destructable. A looped ticking sound plays, stopping when a hit is
 * taken and restarting when a clip completes. It also serves the lv3_clocks tutorial stage.
 */
using UnityEngine;
using Core;

[RequireComponent (typeof(tk2dSpriteAnimator))]
[RequireComponent (typeof (Destructable))]
[RequireComponent (typeof (CollidersGroup))]
class NightClocks : MonoBehaviour, IUserIntractive {

	private tk2dSpriteAnimator _animation;
	private Destructable _destructable;

	private bool _isNight;
	private bool _isSwitching;
	public Transform tutorialTarget; 

	// Use this for initialization
	void Start () {
		_animation = GetComponent<tk2dSpriteAnimator>();
		_destructable = GetComponent<Destructable>();
		// With the Destructable's own input off, hits come to onHitTest; the only kill call here
		// is in the rifle branch.
		_destructable.inputEnabled = false;

		_animation.AnimationEventTriggered += (tk2dSpriteAnimator a, tk2dSpriteAnimationClip c, int f) => {
			var eventInfo =c.frames[f].eventInfo;
			// _isNight follows these frame events, not the level's state, and it chooses the next
			// clip.
			if(eventInfo == "night_on") {
				_isNight = true;
				Level.S.setNight();
			}
			else  if(eventInfo == "night_off") {
				_isNight = false;
				Level.S.setDay();
			}
		};
		
		// Finishing a clip ends the switch and restarts the ticking that was stopped when it
		// began.
		_animation.AnimationCompleted += (tk2dSpriteAnimator a, tk2dSpriteAnimationClip c) => {
			_isSwitching = false;
			this.playLoopedSound2D(GameManager.S.prefabs.sClock, true);
		};
		
		this.playLoopedSound2D(GameManager.S.prefabs.sClock, true);

		// Answers true only for the lv3_clocks stage, after linking the tutorial panel to
		// tutorialTarget in press mode with 5f.
		Level.S.tutorial.onJokeActivation += (GameData.Player.TutorialStage stage) => {
			if(stage == GameData.Player.TutorialStage.lv3_clocks) {
				TutorialPanel.S.showAndLink(tutorialTarget, TutorialPanel.Mode.press, 5f);
				return true;
			}
			return false;
		};
			
			
	}
	
	#region IUserIntractive implementation
	
	public void onHitTest(Vector3 point, GameData.Weapon weapon, GameObject obj) {
		// Every hit completes the clock tutorial stage, whatever the weapon.
		Level.S.tutorial.completeStage(GameData.Player.TutorialStage.lv3_clocks);
		if(weapon == GameData.Weapon.rifle) {
			this.stopLoopedSound2D();
			// The rifle path reads the level's IsNight, while the animated path reads _isNight.
			if(Level.S.IsNight)
				Level.S.setDay();
			else
				Level.S.setNight();
			_destructable.kill();
		} else {
			// Hits are ignored while a clip is playing, so one switch runs at a time.
			if(!_isSwitching) {
				this.stopLoopedSound2D();
				_isSwitching = true;
				_animation.PlayFrom(_isNight ? "clock_off" : "clock_on", 0f);
				GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sClockHit);
			}
		}
	}
	#endregion
}
