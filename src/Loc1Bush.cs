using System;
using System.Collections.Generic;
using UnityEngine;
using GameData;
using Core;

/// <summary>
/// A lemon bush that can be shot. The lemons are hidden until the bush's own PlayOnce finishes, and
/// then each lemon grows after a random delay of up to lemonDelayRnd. Hits are ignored while any
/// lemon is still growing. A rifle kills all remaining lemons at once. Other weapons kill one
/// random lemon and add a cheering bandit. Once no lemons remain, the component disables itself.
/// </summary>
class Loc1Bush : MonoBehaviour, IUserIntractive {
#region Inspector Settings

    public PlayOnce[] lemons;
    public float lemonDelayRnd = 1.0f;

#endregion // Inspector Settings

#region Interface 'GameObject'

    void Start() {
        // This counter drops by one as each lemon's animation finishes, and it gates onHitTest.
        _numLemonsGrowing = lemons.Length;
        foreach (var l in lemons) {
            _lemonsLeft.Add(l.GetExistingComponent<Destructable>());
            l.setVisible(false);
        }

        // The lemons' finish handlers are attached only after the bush animation ends.
        this.GetExistingComponent<PlayOnce>().OnAnimFinished += delegate {
            foreach (var l in lemons) {
                l.play(true, UnityEngine.Random.Range(0.0f, lemonDelayRnd));
                l.OnAnimFinished += delegate {
                    _numLemonsGrowing--;
                };
            }
        };
	}

#endregion // Interface 'GameObject'

#region Interface 'IUserIntractive'

    public void onHitTest(Vector3 point, GameData.Weapon weapon, GameObject obj) {
        if (_numLemonsGrowing > 0) return;

        // The player's current weapon is checked here, not the weapon argument.
        if (GameManager.S.player.currentWeapon == GameData.Weapon.rifle) {
            foreach (var l in _lemonsLeft) {
                l.kill();
            }
            _lemonsLeft.Clear();
            this.enabled = false;
        } else {
            if (_lemonsLeft.Count > 0) {
                Level.S.addCheerBandit(4, GameConstants.BANDIT_CHEER_TIME);
                // One random lemon is removed per hit, so a list of 3 lasts 3 hits, and a fourth
                // hit disables the bush.
                int randomIndex = _lemonsLeft.randomIndex();
                _lemonsLeft[randomIndex].kill();
                _lemonsLeft.RemoveAt(randomIndex);
            } else {
                this.enabled = false;
            }
        }
    }

#endregion // Interface 'IUserIntractive'

#region Internal

    List<Destructable> _lemonsLeft = new List<Destructable>();
    int _numLemonsGrowing;

#endregion // Internal
} // class 'Loc1Bush'
