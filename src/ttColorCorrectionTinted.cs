using UnityEngine;

/// Camera image effect that tints the picture (night mode) while `enabled`. The renderer is not
/// rebuilt here, so it only holds its state: enabled and the tint colour.
class ttColorCorrectionTinted : MonoBehaviour {
    public Color tint = new Color(0.45f, 0.5f, 0.9f);
}
