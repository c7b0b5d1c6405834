using System;
using UnityEngine;

/// Drops the object straight down under gravity (units/s^2, game time) from startSpeed until it has
/// fallen `distance` units, then raises OnFallEnd.
class ttFallDown : MonoBehaviour {
    public float gravity = 2000;
    public float startSpeed = 0;
    public float distance = 500;

    public Action OnFallEnd;

    bool _falling;
    float _speed, _fallen;
    Vector3 _startPos;

    /// true: fall from here; false: stop and go back to where the last fall began.
    public void doFall(bool fall) {
        if (fall) {
            _startPos = transform.localPosition;
            _speed = startSpeed;
            _fallen = 0;
        } else if (_falling)
            transform.localPosition = _startPos;
        _falling = fall;
    }

    void Update() {
        if (!_falling) return;
        float dt = ttCore.GameTime.deltaTime;
        _speed += gravity * dt;
        _fallen = Math.Min(distance, _fallen + _speed * dt);
        transform.setY(_startPos.y - _fallen);
        if (_fallen < distance) return;
        _falling = false;
        if (OnFallEnd != null) OnFallEnd();
    }
}
