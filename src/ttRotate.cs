using UnityEngine;

/// <summary>
/// Spins the object around Z at speed degrees per second once played. Real time, so it also runs
/// while the game is paused (UI windows).
/// </summary>
class ttRotate : MonoBehaviour {
    public float speed = 90;

    bool _playing;

    public void play() { _playing = true; }

    void Update() {
        if (_playing)
            transform.localRotation *= Quaternion.AngleAxis(speed * Time.deltaTime, Vector3.forward);
    }
}
