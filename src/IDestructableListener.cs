using UnityEngine;

// Told by a DestructableRoot (or Loc2Cart) that obj is about to break.
interface IDestructableListener
{
    void onBeforeDestroyed(GameObject obj);
}
