/*
 * Pulses the color of every tk2dSprite under this object from baseColor to targetColor and back
 * once per period. Update advances the phase _k by real or game time, and _update turns _k into a
 * color. Setting IsEnabled resets the phase and, with controlVisiblility, shows or hides the
 * object.
 */
using UnityEngine;
using ttCore;

class ttFlashColor : MonoBehaviour {

    public Color baseColor = new Color ( 1, 1, 1 );
    public Color targetColor = new Color ( 1, 0, 0 );

    public float period = 1;

    public bool updateWhilePaused = false;

    public bool initialEnabled = true;
    public bool playOnce = false;

    public bool controlVisiblility = false;

    float _k;
    float _speed;

    bool _isEnabled;

    public bool IsEnabled {

        get { return _isEnabled; }
        set {
            if ( _isEnabled != value ) {
                _isEnabled = value;

                _k = 0;

                if ( controlVisiblility ) {
                    this.setVisible ( _isEnabled, true );
                }

                _update ();
            }
            initialEnabled = value;
        }
    }

    void Start () {
        _speed = 1 / period;

        IsEnabled = initialEnabled;

        if ( controlVisiblility ) {
            this.setVisible ( _isEnabled, true );
        }
        _update ();
    }

    void Update () {
        if ( !_isEnabled ) return;

        _k += _speed * ( updateWhilePaused ? Time.deltaTime : GameTime.deltaTime );
        // With playOnce the cycle ends held at _k = 1, which maps to baseColor.
        if ( playOnce && _k >= 1 ) {
            _k = 1;
            _update ();
            _isEnabled = false;
            return;
        }

        _k = MathUtils.Frac ( _k );
        _update ();
    }

    void _update () {
        Color c;
        // The first half of the phase blends toward targetColor and the second half blends back,
        // so _k = 0.75 gives Lerp(targetColor, baseColor, 0.5).
        if ( _k < 0.5f ) {
            c = Color.Lerp ( baseColor, targetColor, _k * 2 );
        } else
            c = Color.Lerp ( targetColor, baseColor, _k * 2 - 1 );

        foreach ( var s in GetComponentsInChildren<tk2dSprite> () ) {
            s.color = c;
        }
    }
}
