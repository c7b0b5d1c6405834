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
    float _offset = -1;

    void Awake()
    {
        _start = transform.localPosition;
    }

    public void play()
    {
        _offset = 0;
        transform.localPosition = _start;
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
