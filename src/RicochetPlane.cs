/*
 * Spawns ricochet effects on a collider-backed surface, wood or ground depending on isWoodLevel.
 * Each effect is scaled by how high its point sits within the collider's bounds. Player hits
 * arrive through onHitTest at the hit point, while enemyShoot picks a random point in enemyZone
 * around the object.
 */
using UnityEngine;
using Core;


class RicochetPlane : MonoBehaviour, IUserIntractive
{
    [SerializeField] public bool isWoodLevel = false;
    [SerializeField] public float nearScale = 1.0f;
    [SerializeField] public float farScale = 0.25f;
    [SerializeField] public Bounds enemyZone = new Bounds();

    public void playerShoot(Vector3 globalPosition)
    {
        Collider c = collider;
        if (c == null)
            return;

        Bounds b = c.bounds;
        // k is 0 at the bottom of the bounds and 1 at the top. With bounds y 0 to 4 and a hit at y
        // 1, k is 0.25, and the default scales give 1 + (0.25 - 1) * 0.25 = 0.8125.
        float k = (globalPosition.y-b.min.y) / (b.max.y-b.min.y);
        float scale = Mathf.Lerp(nearScale, farScale, k);
        GameManager.S.sfxManager.spawnInstant(globalPosition, 
                                Quaternion.identity, 
                                isWoodLevel ? GameManager.S.prefabs.ricochetWood : GameManager.S.prefabs.ricochetGround, 
                                new Vector3(scale, scale, scale));
    }

    public void enemyShoot()
    {
        Collider c = collider;
        if (c == null)
            return;

        Vector3 pos = transform.position;
        Bounds b = c.bounds;

        // enemyZone is an offset from the object's position, not a world-space box.
        pos.x += Random.Range(enemyZone.min.x, enemyZone.max.x);
        pos.y += Random.Range(enemyZone.min.y, enemyZone.max.y);
        float k = (pos.y - b.min.y) / (b.max.y - b.min.y);
        float scale = Mathf.Lerp(nearScale, farScale, k);
        GameManager.S.sfxManager.spawnInstant(pos, 
                                Quaternion.identity, 
                                isWoodLevel ? GameManager.S.prefabs.ricochetWood : GameManager.S.prefabs.ricochetGround, 
                                new Vector3(scale, scale, scale));
    }
    public void onHitTest(Vector3 point, GameData.Weapon weapon, GameObject obj)
    { 
        playerShoot( point );
    }
}
