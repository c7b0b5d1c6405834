#region Using Directives

using UnityEngine;

using AI;
using Core;

#endregion // Using Directives

/// <summary>
/// The AI world for a bird on a rope. Its Path starts as pathIn. Outside level 0, the bird's
/// "action" animation event switches the path to pathOut and may drop the kaka onto the player
/// hero. Then the bird is started with this object as its world. Because Path returns the current
/// field, the switch changes the route the bird follows.
/// </summary>
class Loc1Rope : MonoBehaviour, IAIWorld {
#region Inspector Settings

    public ttFallDown kaka;
    public Loc1Bird bird;
    public Spline pathIn;
    public Spline pathOut;

#endregion // Inspector Settings

#region Interface 'GameObject'

    void Start() {
        // NOP if we're editing;
		if (!Application.isPlaying) return;

        _path = pathIn;
        kaka.setVisible(false);

        // On level 0 no events are hooked and the bird is never started here.
        if (Level.S.currentLevel == 0) return;

        // Interaction between bird and kaka:
        kaka.OnFallEnd += delegate {
            Level.S.playerHero.doKakaAnim();
        };

        bird.OnAnimationEvent += delegate(string ev) { 
            if (ev == "action") {
                _path = pathOut;
                // The cast requires the bird's AIController to be a Loc1BirdController.
                if (((Loc1BirdController)bird.AIController).kakaEnabled) {
                    kaka.setVisible(true);
                    // The kaka becomes visible only when it starts to fall. When the fall ends,
                    // the hero's kaka animation plays.
                    kaka.doFall(true);
                }
            }
        };

        bird.init(this, 0, 0, false, bird.autoMirrorX);
        bird.respawn();
    }
#endregion // Interface 'GameObject'

#region Interface 'IAIWorld'

    public Spline Path { get { return _path; } }

    public Vector2 PathScale { get { return Vector2.one; } }

    public void openWindow() { }

    public void closeWindow(bool autoclose) { }

    public void onActorDead() { }

    /// <summary>
    /// The signal is ready every time it is asked, unlike Loc1AlkPlace.
    /// </summary>
    public bool isSignalReady() { return true; }

    public void applyFade(float k) { }

#endregion // Interface 'IAIWorld'

#region Interface 'IUserIntractive'

    public void sendEvent(string e) { }

#endregion // Interface 'IUserIntractive'

#region Internal

    Spline _path;

#endregion // Internal

} // class 'Loc1Rope'
