#region Using Directives

using System;
using UnityEngine;

using GameData;
using Core;
using ttCore;

#endregion // Using Directives

/// <summary>
/// A windmill that spins all the time with a looped idle sound. A pistol hit speeds it up for
/// fastRotateTime, stops the loop and plays a hit sound. The loop restarts when the speed-up ends.
/// Any other weapon breaks it off. It flies up and to the left at a random speed and is moved just
/// in front of the camera. It stays opaque for twice flyTime, fades over flyBlendTime, and is
/// destroyed when its alpha reaches zero.
/// </summary>
class Windmill : MonoBehaviour, IUserIntractive {
#region Inspector Settings

    public AudioClip slIdle;
    public AudioClip sHit;
    public float speed = 5.0f;
    public float fastSpeed = 15.0f;
    public float fastRotateTime = 5.0f;

    public Vector2 flySpeed = new Vector2(600.0f, 800.0f);
    public Vector2 flyRotateSpeed = new Vector2(60.0f, 360.0f);
    public float flyTime = 0.5f;
    public float flyBlendTime = 0.25f;

#endregion // Inspector Settings

#region Interface 'GameObject'

    void Start() {
        _sprite = GetComponent<tk2dBaseSprite>();
        this.playLoopedSound2D(slIdle);
    }

    void Update() {
        float deltaTime = GameTime.deltaTime;

        if (_speedupTimer > 0.0f) {
            _speedupTimer -= deltaTime;
            if (_speedupTimer <= 0.0f) {
                this.playLoopedSound2D(slIdle);
                _speedupTimer = -1.0f;
            }
        }

        float curSpeed = _speedupTimer > 0.0f ? fastSpeed : speed;
        // The angle is in degrees. For example, speed 5 gives about 31.4 degrees per second, and
        // fastSpeed 15 gives about 94.2.
        float deltaAngle = curSpeed * 2.0f * Mathf.PI * deltaTime;
        transform.localRotation *= Quaternion.AngleAxis(deltaAngle, _axis);

        // Destroying part 
        if (_totalFlyTimer < 0.0f) return;

        // While _flyTimer runs, alpha stays at 1. When it expires, the envelope fades alpha to 0
        // over flyBlendTime.
        if (_flyTimer > 0.0f) {
            _flyTimer -= deltaTime;
            if (_flyTimer <= 0.0f) {
                _alphaK.SetWithTime(0.0f, flyBlendTime);
                _flyTimer = -1.0f;
            }
        } else {
            _alphaK.TimePass(deltaTime);
        }

        float alpha = _alphaK.Get();
        if (alpha <= 0.0f) {
            Destroy(gameObject);
            return;
        }
        _sprite.color = _sprite.color.setA(alpha);

        _totalFlyTimer += deltaTime;

        // k grows with flight time. With the defaults, k reaches 0.5 after 0.375 seconds and 1
        // after 0.75 seconds. It keeps growing after that, so the gravity pull gets stronger.
        float k = _totalFlyTimer / (flyTime + flyBlendTime);
        transform.localPosition += (_moveDelta + k * GameConstants.DMG_PART_GRAVITY) * deltaTime;
    }
#endregion // Interface 'GameObject'

#region Interface 'IUserIntractive'

    public void onHitTest(Vector3 point, GameData.Weapon weapon, GameObject obj) {
        if (weapon == Weapon.pistol) {
            _speedupTimer = fastRotateTime;
            this.stopLoopedSound2D();
            GameManager.S.prefabs.playOneShot(sHit);
        } else {
            Vector2 p = new Vector2();
            p.x = -1.0f;
            p.y = UnityEngine.Random.Range(0.5f, 1.0f);
            // x is -1 and y is from 0.5 to 1 before normalising. For example, y = 1 gives about
            // (-0.707, 0.707), which is then scaled by flySpeed.randomRange().
            p.Normalize();
            p *= flySpeed.randomRange();

            _moveDelta.x = p.x;
            _moveDelta.y = p.y;

            _alphaK.Set(1.0f, 0.0f);
            // With flyTime 0.5 the part stays opaque for 1 second. With flyBlendTime 0.25 it is
            // destroyed about 0.25 seconds later.
            _flyTimer = flyTime * 2.0f;
            _totalFlyTimer = 0.0f;

            transform.setGlobalZ(Camera.main.transform.position.z + Camera.main.nearClipPlane + 10.0f);

            // Setting the timer to 0 rather than a positive value keeps the spin at normal speed.
            // It also stops Update's countdown from restarting the idle loop.
            _speedupTimer = _totalFlyTimer;
            this.stopLoopedSound2D();
        }
    }
#endregion // Interface 'IUserIntractive'

#region Internal

    Vector3 _axis = Vector3.forward; // == new Vector3(0.0f, 0.0f, 1.0f);

    tk2dBaseSprite _sprite;

    float _speedupTimer = -1.0f;

    Vector3 _moveDelta = new Vector3(0.0f, 0.0f, 0.0f);
    EnvelopeF _alphaK = new EnvelopeF();
    float _flyTimer = -1.0f;
    float _totalFlyTimer = -1.0f;

#endregion Internal
} // class 'Windmill'
