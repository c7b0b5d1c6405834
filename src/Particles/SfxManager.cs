using System;
using System.Collections.Generic;
using UnityEngine;
using Core;
using ttCore;

namespace Particles
{
    /// <summary>
    /// Pooled effects: one ObjectPool per prefab, the copies under one "SfxLayer" object kept under
    /// the GameManager, so they survive scene loads until clear() drops them.
    /// </summary>
    class SfxManager
    {
        /// <summary>
        /// sfxLayer: at the given x, y on the effect layer in front of the scene; relative: at the
        /// given position, depth included.
        /// </summary>
        public enum SpawnPosition { sfxLayer, relative }
        /// <summary>
        /// Parts of a broken object (HoleParams.partsColor): fragMedFx.
        /// </summary>
        public enum PartsColor { medium }

        const int MAX_CELLS = 4;

        GameObject _root;
        Dictionary<GameObject, ObjectPool> _pools = new Dictionary<GameObject, ObjectPool>();

        /// <summary>
        /// Before a scene load: every copy goes, those in use too (bullet holes, running effects).
        /// </summary>
        public void clear()
        {
            if (_root != null)
                UnityEngine.Object.Destroy(_root);
            _root = null;
            _pools.Clear();
        }

        public void cacheFx(GameObject prefab, int count)
        {
            _pool(prefab, count);
        }

        /// <summary>
        /// timeScale: every caller passes 1.
        /// </summary>
        public void spawnInstant(Vector3 pos, Quaternion rot, GameObject prefab, Vector3 scale,
            SpawnPosition sp = SpawnPosition.sfxLayer, float timeScale = 1, bool updateWhilePaused = false)
        {
            GameObject go = _pool(prefab, 1).lockObj();
            if (sp == SpawnPosition.sfxLayer)
            {
                Camera cam = Camera.main;
                if (cam != null)
                    pos.z = cam.transform.position.z + cam.nearClipPlane + 10;
            }
            go.transform.position = pos;
            go.transform.rotation = rot;
            go.transform.localScale = scale;
            go.GetComponent<BaseParticles>().spawnInstant(updateWhilePaused);
        }

        public void spawnInstant(Transform parent, GameObject prefab, Vector3 scale, SpawnPosition sp)
        {
            spawnInstant(parent.position, parent.rotation, prefab, scale, sp);
        }

        /// <summary>
        /// The hole goes back to the pool with its surface (HoleParams) or at the scene load (clear).
        /// </summary>
        public GameObject bulletHole(Vector3 point, Vector3 scale)
        {
            GameObject hole = _pool(GameManager.S.prefabs.bulletHoleFx, 1).lockObj();
            hole.transform.position = point;
            hole.transform.rotation = Quaternion.identity;
            hole.transform.localScale = scale;
            hole.setVisible(true);
            return hole;
        }

        public void spawnFragmentsSmall(Vector3 pos, SpawnPosition sp, int min, int max, float scale)
        {
            GameObject[] parts = GameManager.S.prefabs.fragSmallFx;
            for (int n = UnityEngine.Random.Range(min, max + 1); n > 0; n--)
                spawnInstant(pos, Quaternion.identity, parts.randomItem(), Vector3.one * scale, sp);
        }

        /// <summary>
        /// Break effect of a scene object: in each EXPL_DENCITY cell of its collider (up to
        /// MAX_CELLS a side) an explosion of its HoleParams.destroyType and a part, and the type's
        /// sound. Effects started while paused run on real time.
        /// </summary>
        public void explode(GameObject obj)
        {
            PrefabRoot pr = GameManager.S.prefabs;
            HoleParams hp = obj.GetComponent<HoleParams>();
            HoleParams.DestroyType type = hp != null ? hp.destroyType : HoleParams.DestroyType.explode;
            Vector3 fxScale = Vector3.one * (hp != null ? hp.explosionScale : 1);
            Vector3 partScale = Vector3.one * (hp != null ? hp.partsScale : 1);
            GameObject fx = type == HoleParams.DestroyType.explodeCactus ? pr.cactusExplosionFx
                : type == HoleParams.DestroyType.explodeBottle ? pr.bottleExplosionFx : pr.explosionFx;

            Vector2 cell = GameConstants.EXPL_DENCITY;
            Collider c = obj.collider;
            Bounds b = c != null ? c.bounds : new Bounds(obj.transform.position, cell);
            int nx = Math.Min(Math.Max(Mathf.CeilToInt(b.size.x / cell.x), 1), MAX_CELLS);
            int ny = Math.Min(Math.Max(Mathf.CeilToInt(b.size.y / cell.y), 1), MAX_CELLS);
            bool paused = GameTime.gamePaused;

            for (int i = 0; i < nx; i++)
                for (int j = 0; j < ny; j++)
                {
                    Vector3 p = new Vector3(b.min.x + (i + UnityEngine.Random.value) * b.size.x / nx,
                        b.min.y + (j + UnityEngine.Random.value) * b.size.y / ny, b.center.z);
                    spawnInstant(p, Quaternion.identity, fx, fxScale, SpawnPosition.sfxLayer, 1, paused);
                    spawnInstant(p, Quaternion.identity, pr.fragMedFx.randomItem(), partScale, SpawnPosition.sfxLayer, 1, paused);
                }

            // While paused only the UI source plays (AudioListener.pause holds the main one).
            switch (type)
            {
                case HoleParams.DestroyType.explode: pr.playOneShot(pr.sBExpl, paused); break;
                case HoleParams.DestroyType.explodeWindow: pr.playOneShot(pr.sBExplWnd, paused); break;
                case HoleParams.DestroyType.explodeCactus: pr.playOneShot(pr.sBExplCactus, paused); break;
                case HoleParams.DestroyType.explodeBottle: pr.playOneShot(pr.sBExplLamp, paused); break;
            }
        }

        ObjectPool _pool(GameObject prefab, int count)
        {
            // Made again after clear().
            if (_root == null)
            {
                _root = new GameObject("SfxLayer");
                _root.transform.parent = GameManager.S.transform;
            }

            ObjectPool pool;
            if (!_pools.TryGetValue(prefab, out pool))
                _pools[prefab] = pool = new ObjectPool(prefab, _root.transform, count);
            return pool;
        }
    }
}
