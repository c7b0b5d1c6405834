using UnityEngine;

/// <summary>
/// Camera image effect that tints the picture (night mode) while `enabled`; the effect itself is
/// not rendered here.
/// </summary>
class ttColorCorrectionTinted : MonoBehaviour {
}
