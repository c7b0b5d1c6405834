/*
 * Handles shots at a cart and its wheel as a tutorial joke. With a pistol, wheel hits damage it
 * until it breaks. The cart then plays its hit clip, the bandit is hidden and switched off, the
 * joke fires and this component disables itself. The rifle destroys wheel and cart at once. Start
 * registers a tutorial hook that points the player at the wheel.
 */
using UnityEngine;
using Core;
using GameData;

class Loc2Cart : MonoBehaviour, IUserIntractive
{
    public InputRedirect wheel;
    public InputRedirect cart;
    public CartBandit bandit;
    public AudioClip sFallDown;

	// Use this for initialization
	void Start ()
    {
        Level.S.tutorial.onJokeActivation += (stage) =>
        {
            if (stage == Player.TutorialStage.lv3_cart && wheel != null)
            {
                TutorialPanel.S.showAndLink(wheel.transform, TutorialPanel.Mode.press, 5.0f);
                return true;
            }
            return false;
        };
	}

    public void onHitTest(Vector3 point, Weapon weapon, GameObject obj)
    {
        // Both branches below set enabled to false, so further hits do nothing while it stays
        // disabled.
        if (!enabled)
            return;

        if (weapon == Weapon.pistol)
        {
            if (obj == wheel.gameObject)
            {
                // damageObject returns false while the wheel still holds, which plays the wheel's
                // hit animation instead.
                if (!wheel.GetDestructable.damageObject(point, weapon))
                {
                    wheel.GetComponent < HitAnimation >().play(true);
                }
                else
                {
                    Level.S.tutorial.completeStage(Player.TutorialStage.lv3_cart);

                    cart.GetComponent<tk2dSpriteAnimator>().PlayFrom("cart_hit", 0);
                    bandit.ActorVisible = false;
                    bandit.AIController.enabled = false;
                    bandit.enabled = false;
                    enabled = false;

                    this.GetExistingComponent<JokeInfo>().activateJoke();
                    GameManager.S.prefabs.playOneShot(sFallDown, false);
                }
            }
        }
        else if (weapon == Weapon.rifle)
        {
            bandit.onBeforeDestroyed(cart.gameObject);
            wheel.GetDestructable.kill();
            cart.GetDestructable.kill();
            this.GetExistingComponent<JokeInfo>().activateJoke();
            enabled = false;
        }
    }
}
