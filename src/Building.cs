using System;
using UnityEngine;
using Core;

/// <summary>
/// Building of a minigun level: takes hitPoints shots (swinging with a HitAnimation), then blows
/// up, disappears and raises OnDestroy.
/// </summary>
class Building : MonoBehaviour, IUserIntractive
{
    public int hitPoints = 30;

    public Action<Building> OnDestroy;

    int _hits;

    public void onHitTest(Vector3 point, GameData.Weapon weapon, GameObject obj)
    {
        if (++_hits < hitPoints)
        {
            GetComponent<HitAnimation>().play();
            return;
        }

        PrefabRoot pr = GameManager.S.prefabs;
        GameManager.S.sfxManager.explode(gameObject);
        pr.playOneShot(pr.sBDestroy);
        this.setVisible(false);
        foreach (Collider c in GetComponentsInChildren<Collider>())
            c.enabled = false;

        if (OnDestroy != null)
            OnDestroy(this);
    }
}
