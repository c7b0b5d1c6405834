using UnityEngine;
using Core;
using GameData;

/// <summary>
/// A water pipe that can be shot. The _canPlay flag lets one animation run at a time. A pistol runs
/// the stream, and the stream's "grow" event makes the bush play. A rifle runs the pipes and the
/// rainbow. When the stream or the pipes finish, hits are accepted again. The lv2_water tutorial
/// stage points the panel at tutorialTarget.
/// </summary>
class Waterpipe : MonoBehaviour , IUserIntractive {
#region Inspector Settings

    public PlayOnce bush;
    public PlayOnce pipes;
    public PlayOnce stream;
    public PlayOnceFade rainbow;
    public Transform tutorialTarget;

#endregion // Inspector Settings

#region Interface 'GameObject'

    void Start() {
        // On level 0 no finish handlers are hooked and _canPlay is false, so every hit is ignored.
        // The tutorial handler is still registered there.
        if (Level.S.currentLevel > 0) {
            stream.OnAnimEvent += delegate(string ev) {
                if (ev == "grow") {
                    bush.play(false, -1.0f);
                }
            };

            stream.OnAnimFinished += delegate {
                _canPlay = true;
            };

            pipes.OnAnimFinished += delegate {
                _canPlay = true;
            };
        } else {
            _canPlay = false;
        }

        Level.S.tutorial.onJokeActivation += delegate(GameData.Player.TutorialStage stage) {
            if (stage == GameData.Player.TutorialStage.lv2_water) {
                TutorialPanel.S.showAndLink(tutorialTarget, TutorialPanel.Mode.press, 5.0f);

                return true;
            }
            return false;
        };
	}

#endregion // Interface 'GameObject'

#region Interface 'IUserIntractive'

    public void onHitTest(Vector3 point, Weapon weapon, GameObject obj) {
        if(!_canPlay) return;

        // Any accepted hit completes the stage. A weapon that is neither pistol nor rifle plays
        // nothing and leaves _canPlay true.
        Level.S.tutorial.completeStage(GameData.Player.TutorialStage.lv2_water);

        if (weapon == Weapon.pistol) {
            stream.play(false, -1.0f);
            _canPlay = false;
        } else if (weapon == Weapon.rifle) {
            pipes.play(false, -1.0f);
            _canPlay = false;
            // Only the pipes finishing re-enables hits; the rainbow is not waited for.
            rainbow.play(false);
        }
    }

#endregion // Interface 'IUserIntractive'

#region Internal

    bool _canPlay = true;

#endregion // Internal

} // class 'Waterpipe'
