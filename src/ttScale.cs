using System;
using UnityEngine;

/// <summary>
/// Scales the object from `from` to `to` over `time` seconds (smoothed) when enabled, then
/// disables itself and raises OnEnd. Real time, so it also runs while the game is paused.
/// </summary>
class ttScale : MonoBehaviour {
    public Vector3 from = Vector3.zero;
    public Vector3 to = Vector3.one;
    public float time = 0.5f;

    public Action<ttScale> OnEnd;

    bool _isEnabled;
    float _elapsed;

    /// <summary>
    /// Setting true (re)starts the tween from `from`; false stops it where it is.
    /// </summary>
    public bool IsEnabled {
        get { return _isEnabled; }
        set {
            _isEnabled = value;
            if (!value)
                return;
            _elapsed = 0;
            _apply(0);
        }
    }

    void Update() {
        if (!_isEnabled)
            return;
        _elapsed += Time.deltaTime;
        float k = _elapsed / time;
        if (k < 1) {
            _apply(k);
            return;
        }
        _apply(1);
        _isEnabled = false;
        if (OnEnd != null)
            OnEnd(this);
    }

    void _apply(float k) { transform.localScale = Vector3.Lerp(from, to, Mathf.SmoothStep(0, 1, k)); }
}
