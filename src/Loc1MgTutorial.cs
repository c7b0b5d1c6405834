#region Using Directives

using UnityEngine;
using ttCore;
using GameData;

#endregion // Using Directives

/// <summary>
/// Runs the minigun tutorial stage. When lv17_killBandits activates, it puts the target at the
/// start of the path, links the panel to it in minigun mode and forces spawns at every place. After
/// waitTime the target moves along the path over moveTime. When the move finishes, the stage
/// completes and the component disables itself.
/// </summary>
class Loc1MgTutorial : MonoBehaviour {
#region Inspector Settings

    public SpawnPlace[] place;
    public Spline path;
    public Transform target;
    public float waitTime = 2.0f;
    public float moveTime = 2.0f;

#endregion // Inspector Settings

#region Interface 'GameObject'
    void Start() {
        // NOP if we're editing;
		if (!Application.isPlaying) return;

        Level.S.tutorial.onJokeActivation += delegate(GameData.Player.TutorialStage stage) {
            if (stage == GameData.Player.TutorialStage.lv17_killBandits) {
                _timer = waitTime;
                // The target starts at spline position 0, where the envelope's move begins.
                target.position = path.GetPositionOnSpline(0.0f);
                TutorialPanel.S.showAndLink(target, TutorialPanel.Mode.minigunMode, 5.0f);

                foreach (var p in place) {
                    Level.S.forceBanditSpawn(p);
                }

                return true;
            }
            return false;
        };
	}

    void Update() {
        if (!Application.isPlaying) return;

        float deltaTime = GameTime.deltaTime;

        // A negative timer means the wait is over or has not begun.
        if (_timer > 0.0f) {
            _timer -= deltaTime;
            if (_timer <= 0.0f) {
                _timer = -1.0f;
                // With the defaults of 2 and 2, the target starts moving 2 seconds after
                // activation and reaches the end of the spline at about 4 seconds.
                _coeff.SetWithTime(1.0f, moveTime);
            }
        }
        if (_coeff.IsFading()) {
            _coeff.TimePass(deltaTime);
            target.position = path.GetPositionOnSpline(_coeff.Get());
            // The panel's visibility is refreshed every frame while the target moves.
            TutorialPanel.S.updateVisible(5.0f);

            // The stage is completed by the target finishing its move, not by the bandits dying.
            if (_coeff.JustFinished()) {
                this.enabled = false;
                Level.S.tutorial.completeStage(GameData.Player.TutorialStage.lv17_killBandits);
            }
        }
    }
#endregion // Interface 'GameObject'

#region Internal

    float _timer = -1.0f;

    EnvelopeF _coeff = new EnvelopeF();

#endregion // Internal
} // class 'Loc1MgTutorial'
