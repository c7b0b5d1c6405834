using UnityEngine;

/// Camera image effect that tints the picture (night mode) while `enabled`; the effect itself is
/// not rendered here.
class ttColorCorrectionTinted : MonoBehaviour {
}
