/*
 * A candle that reacts to a hit: the hit disables its collider and plays the hide clip. When a
 * clip of its animator completes, the candle hides itself and reports through OnCandleHidden. With
 * any weapon but the pistol its collider is off from Start.
 */
using UnityEngine;
using AI;
using Core;
using GameData;

class Loc3CandleLight : MonoBehaviour, IUserIntractive
{
    tk2dSpriteAnimator _animator;
    public System.Action<Loc3CandleLight> OnCandleHidden;

    void Start()
    {
        if (!Application.isPlaying)
            return;

        if(GameManager.S.player.currentWeapon != Weapon.pistol)
        {
            collider.enabled = false;
        }

        _animator = GetComponent<tk2dSpriteAnimator>();
        _animator.Play();
        _animator.AnimationCompleted += (a, c) =>
            {
                this.setVisible(false);
                if (OnCandleHidden != null)
                    OnCandleHidden(this);
            };
    }

    public void onHitTest(Vector3 point, GameData.Weapon weapon, GameObject obj)
    {
        collider.enabled = false;
        _animator.Play("candle_hide");
    }
}
