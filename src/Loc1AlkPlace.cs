/*
 * A barrel that can be shot. In play mode it answers the alcohol tutorial stage by pointing the
 * panel at tutorialTarget. Outside level 0, a hit completes that stage and disables the barrel
 * collider. A pistol starts the first stream and a rifle starts all streams, each with its own
 * timer. The hit also spawns the bandit with this object as its AI world. Update counts the timer
 * down and stops every stream when it runs out. Most IAIWorld members do nothing.
 */
#region Using Directives

using UnityEngine;

using ttCore;
using GameData;
using AI;
using Core;

#endregion // Using Directives

class Loc1AlkPlace : MonoBehaviour, IAIWorld, IUserIntractive {
#region Inspector Settings

    public GameObject barrel;
    public Spline path;
    public Loc1AlkBandit bandit;
    public Transform tutorialTarget;
    public Loc1AlkStream[] stream;
    public float rifleAlkTime = 10.0f;
    public float pistolAlkTime = 10.0f;

#endregion // Inspector Settings

#region Interface 'GameObject'

    void Start() {
        // NOP if we're editing;
		if (!Application.isPlaying) return;

        // The handler returns true only for lv2_alcohol and false for every other stage.
        Level.S.tutorial.onJokeActivation += delegate(GameData.Player.TutorialStage stage) {
            if (stage == GameData.Player.TutorialStage.lv2_alcohol) {
                TutorialPanel.S.showAndLink(tutorialTarget, TutorialPanel.Mode.press, 5.0f);

                return true;
            }
            return false;
        };
	}

    void Update() {
        // A negative timer means no streams are running. For example, with pistolAlkTime 10 the
        // streams stop after 10 seconds of game time and the timer resets to -1.
        if (_alkTimer >= 0.0f) {
            _alkTimer -= GameTime.deltaTime;
            if (_alkTimer <= 0.0f) {
                _alkTimer = -1.0f;

                foreach (Loc1AlkStream s in stream) {
                    s.stop();
                }
            }
        }
    }
#endregion // Interface 'GameObject'

#region Interface 'IAIWorld'

    public Spline Path { get { return path; } }

    public Vector2 PathScale { get { return Vector2.one; } }

    public void openWindow() { }

    public void closeWindow(bool autoclose) { }

    public void onActorDead() { }

    /// <summary>
    /// The bandit's signal is ready only while the level has at least one bandit.
    /// </summary>
    public bool isSignalReady() { return Level.S.hasAnyBandit(); }

    public void applyFade(float k) { }

#endregion // Interface 'IAIWorld'

#region Interface 'IUserIntractive'

    public void onHitTest(Vector3 point, Weapon weapon, GameObject obj) {
        if (Level.S.currentLevel == 0) return;

        Level.S.tutorial.completeStage(GameData.Player.TutorialStage.lv2_alcohol);

        barrel.collider.enabled = false;

        if (weapon == Weapon.pistol) {
            _alkTimer = pistolAlkTime;
            // A pistol hit needs at least one entry in stream.
            stream[0].play();
        } else {
            _alkTimer = rifleAlkTime;
            foreach (Loc1AlkStream s in stream) {
                s.play();
            }
        }

        // Passing this object as the world gives the bandit the inspector path at unit scale.
        bandit.init(this, 0, 0, false, bandit.autoMirrorX);
        bandit.respawn();
    }

    public void sendEvent(string e) { }

#endregion // Interface 'IUserIntractive'

#region Internal

    float _alkTimer = -1.0f;

#endregion // Internal

} // class 'Loc1AlkPlace'
