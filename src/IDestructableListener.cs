using UnityEngine;

/// <summary>
/// Told by a DestructableRoot (or Loc2Cart) that obj is about to break.
/// </summary>
interface IDestructableListener
{
    void onBeforeDestroyed(GameObject obj);
}
