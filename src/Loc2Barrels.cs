/*
 * Wires two barrels to growth effects according to the player's weapon. With a pistol, each
 * barrel's hit plays its own stream, and that stream's grow event starts the matching bush with a
 * single sound. With the rifle, any hit plays one shared stream whose grow event starts the shared
 * bush. When that stream finishes, both barrels stop redirecting input.
 */
using UnityEngine;
using Core;
using GameData;

class Loc2Barrels : MonoBehaviour, IUserIntractive
{
    public PlayOnce bush1;
    public PlayOnce bush2;
    public PlayOnce stream1;
    public PlayOnce stream2;
    public AudioClip sBushSingle;

    public PlayOnce bushMulti;
    public PlayOnce streamMulti;
    public AudioClip sBushMulti;

    public InputRedirect barrel1;
    public InputRedirect barrel2;

    void Start()
    {
        // Handlers are attached only for the weapon held at Start; the other set stays unwired.
        if (GameManager.S.player.currentWeapon == Weapon.pistol)
        {
            stream1.OnAnimEvent += (ev) =>
            {
                if (ev == "grow")
                {
                    GameManager.S.prefabs.playOneShot(sBushSingle, false);
                    bush1.play(false);
                }
            };

            stream2.OnAnimEvent += (ev) =>
            {
                if (ev == "grow")
                {
                    GameManager.S.prefabs.playOneShot(sBushSingle, false);
                    bush2.play(false);
                }
            };
        }
        else
        {
            // The two barrels share this stream, so a hit on either starts the same effect.
            streamMulti.OnAnimEvent += (ev) =>
            {
                if (ev == "grow")
                {
                    GameManager.S.prefabs.playOneShot(sBushMulti, false);
                    bushMulti.play(false);
                }
            };

            streamMulti.OnAnimFinished += () =>
            {
                barrel1.EnableRedirect = false;
                barrel2.EnableRedirect = false;
            };
        }
    }

    public void onHitTest(Vector3 point, Weapon weapon, GameObject obj)
    {
        if (weapon == Weapon.pistol)
        {
            if (obj == barrel1.gameObject)
            {
                stream1.play(false);
            }
            else if (obj == barrel2.gameObject)
            {
                stream2.play(false);
            }
        }
        else if (weapon == Weapon.rifle)
        {
            // With the rifle the object hit is not checked; any hit routed here plays the shared
            // stream.
            streamMulti.play(false);
        }
    }
}
