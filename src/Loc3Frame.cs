/*
 * Runs a collapse driven by layered parts. Every hit shakes the camera, damages a random remaining
 * layer and spawns a fragment effect. When the last layer reports destruction, input is turned
 * off, the parts fall, the camera shake loops, dust shows and a fade is scheduled. When the fall
 * ends, the looping shake stops and the level item is killed.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;
using GameData;

class Loc3Frame : MonoBehaviour, IUserIntractive
{
    List<Loc3Layer> _layers;

    public GameObject fragPrefab;

    HitAnimation _cameraHitAnim;
    public ttFallDown loc3Parts;

    public PlayOnceFade loc3Fade;
    public float fadeDelay = 6.0f;
    /// <summary>
    /// Negative means no pending fade; Update counts it down and plays the fade when it reaches
    /// zero.
    /// </summary>
    float _fadeDelay = -1;

    public DustFxRoot[] dust;

	// Use this for initialization
	void Start ()
    {
        if (!Application.isPlaying)
            return;

        _layers = new List<Loc3Layer>(Level.S.GetComponentsInChildren<Loc3Layer>());
        foreach (var layer in _layers)
        {
            layer.OnDestroy += _onDestroyPart;
        }

        _cameraHitAnim = Camera.main.GetComponent<HitAnimation>();
        loc3Parts.OnFallEnd += () =>
        {
            _cameraHitAnim.looped = false;
            GetComponent<LevelItem>().kill();
        };

        GameManager.S.sfxManager.cacheFx(fragPrefab, 10);
	}

    void Update()
    {
	    if(_fadeDelay > 0)
        {
            _fadeDelay -= ttCore.GameTime.deltaTime;
            if(_fadeDelay <= 0)
            {
                _fadeDelay = -1;
                loc3Fade.play(false);
            }
        }
    }

    void _onDestroyPart(Loc3Layer layer)
    {
        _layers.Remove(layer);
        if (_layers.Count == 0)
        {
            GameInput.S.Enabled = false;
            loc3Parts.doFall(true);
            _fadeDelay = fadeDelay;

            _cameraHitAnim.looped = true;
            _cameraHitAnim.play(true);

            foreach (var dustRoot in dust)
                dustRoot.doShow();
        }
    }

    #region IUserIntractive implementation
    public void onHitTest(Vector3 point, GameData.Weapon weapon, GameObject obj)
    {
        if(_layers.Count > 0)
            _layers.randomItem().onHit(point);

        _cameraHitAnim.play(false);

        // The fragment's x spreads from -384 to 383, since Random.Range with integers excludes the
        // upper bound.
        Vector3 pos = new Vector3(Random.Range(0, 768) - 384.0f, 683, -70);
        GameManager.S.sfxManager.spawnInstant(pos, Quaternion.identity, fragPrefab, Vector3.one, Particles.SfxManager.SpawnPosition.relative);
    }
    #endregion
}
