using UnityEngine;
using GameData;

/// <summary>
/// Runs the bandit-killing tutorial stage. When lv9_killBandits activates, it shows the panel,
/// resets the counter, listens for deaths at every spawn place and forces a bandit to spawn at
/// each. The stage completes when the count of deaths reaches the number of places.
/// </summary>
class Loc1BanditsTutorial : MonoBehaviour {
#region Inspector Settings

    public SpawnPlace[] place;

#endregion // Inspector Settings

#region Interface 'GameObject'

    void Start() {
        // NOP if we're editing;
		if (!Application.isPlaying) return;

        Level.S.tutorial.onJokeActivation += delegate(GameData.Player.TutorialStage stage) {
            if (stage == GameData.Player.TutorialStage.lv9_killBandits) {
                TutorialPanel.S.showAndLink(transform, TutorialPanel.Mode.press, 5.0f);

                _banditCount = 0;

                foreach (var p in place) {
                    // The counter counts death events, not distinct places, so two deaths at one
                    // place count twice.
                    p.ActorDead += delegate(SpawnPlace pp, Actor a) {
                        _banditCount++;

                        // Completion fires only when the count equals place.Length exactly, not on
                        // later deaths.
                        if (_banditCount == place.Length) {
                            Level.S.tutorial.completeStage(GameData.Player.TutorialStage.lv9_killBandits);
                        }
                    };

                    Level.S.forceBanditSpawn(p);
                }
                return true;
            }
            return false;
        };
	}

#endregion // Interface 'GameObject'

#region Internal

    int _banditCount;

#endregion // Internal
} // class 'Loc1BanditsTutorial'
