using UnityEngine;

/// <summary>
/// While enabled, pulses the object's scale between its own scale and scale * maxScale, one pulse
/// per period seconds (real time); disabling restores its own scale.
/// </summary>
class ttCyclicScale : MonoBehaviour {
    public float maxScale = 1.2f;
    public float period = 1;

    bool _isEnabled, _hasBase;
    float _phase;
    Vector3 _baseScale;

    public bool IsEnabled {
        get { return _isEnabled; }
        set {
            if (_isEnabled == value)
                return;
            if (!_hasBase) {
                _baseScale = transform.localScale;
                _hasBase = true;
            }
            _isEnabled = value;
            _phase = 0;
            transform.localScale = _baseScale;
        }
    }

    void Update() {
        if (!_isEnabled)
            return;
        _phase = ttCore.MathUtils.Frac(_phase + Time.deltaTime / period);
        float k = 0.5f - 0.5f * (float)System.Math.Cos(_phase * 2 * System.Math.PI);   // 0 -> 1 -> 0
        transform.localScale = _baseScale * Mathf.Lerp(1, maxScale, k);
    }
}
