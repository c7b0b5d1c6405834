using UnityEngine;

/// <summary>
/// Marks an object whose colliders belong together (NightClocks requires it); no behaviour.
/// </summary>
class CollidersGroup : MonoBehaviour
{
}
