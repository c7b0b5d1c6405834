using System;
using UnityEngine;

/// <summary>
/// Drops the object straight down under gravity (units/s^2, game time) until it has fallen
/// `distance` units, then raises OnFallEnd.
/// </summary>
class ttFallDown : MonoBehaviour {
    public float gravity = 2000;
    public float distance = 500;

    public Action OnFallEnd;

    bool _falling;
    float _speed, _fallen;
    Vector3 _startPos;

    /// <summary>
    /// true: fall from here.
    /// </summary>
    public void doFall(bool fall) {
        _startPos = transform.localPosition;
        _speed = _fallen = 0;
        _falling = fall;
    }

    void Update() {
        if (!_falling)
            return;
        float dt = ttCore.GameTime.deltaTime;
        _speed += gravity * dt;
        _fallen = Math.Min(distance, _fallen + _speed * dt);
        transform.setY(_startPos.y - _fallen);
        if (_fallen < distance)
            return;
        _falling = false;
        if (OnFallEnd != null)
            OnFallEnd();
    }
}
