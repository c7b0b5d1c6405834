using System;
using UnityEngine;

/// <summary>
/// Layer of the location 3 frame (Loc3Frame hits a random one): after hitPoints hits it blows up,
/// disappears and raises OnDestroy.
/// </summary>
class Loc3Layer : MonoBehaviour
{
    public int hitPoints = 5;

    public Action<Loc3Layer> OnDestroy;

    int _hits;

    public void onHit(Vector3 point)
    {
        if (++_hits < hitPoints)
            return;

        PrefabRoot pr = GameManager.S.prefabs;
        GameManager.S.sfxManager.explode(gameObject);
        pr.playOneShot(pr.sBDestroy);
        this.setVisible(false);

        if (OnDestroy != null)
            OnDestroy(this);
    }
}
