using System;
using UnityEngine;

/// <summary>
/// Credits scrolling up from where the text is placed, speed pixels a second on real time (the
/// credits also run while the game is paused), until it has moved distance; then OnScrollEnd.
/// </summary>
class CreditsText : MonoBehaviour
{
    public float speed = 60.0f;
    public float distance = 1600.0f;

    public Action OnScrollEnd;

    Vector3 _start;
    bool _hasStart;
    float _offset = -1;

    public void play()
    {
        if (!_hasStart)
            _start = transform.localPosition;
        _hasStart = true;
        _offset = 0;
        transform.localPosition = _start;
        this.setVisible(true);
    }

    void Update()
    {
        if (_offset < 0)
            return;

        _offset = Mathf.Min(_offset + speed * Time.deltaTime, distance);
        transform.localPosition = _start + Vector3.up * _offset;
        if (_offset < distance)
            return;

        _offset = -1;
        if (OnScrollEnd != null)
            OnScrollEnd();
    }
}
