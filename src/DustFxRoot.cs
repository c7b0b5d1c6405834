using System.Collections.Generic;
using UnityEngine;
using ttCore;

/// <summary>
/// Dust clouds (its DustFx children) hidden until doShow; they fade in, stay until showTime has
/// passed since doShow, fade out and are killed.
/// </summary>
class DustFxRoot : MonoBehaviour
{
    public float showTime = 6.0f;

    DustFx[] _dust;
    float _timer = -1;

    void Start()
    {
        if (_dust == null)
            this.setVisible(false);
    }

    public void doShow()
    {
        if (_dust != null)
            return;

        _dust = GetComponentsInChildren<DustFx>(true);
        foreach (DustFx d in _dust)
        {
            d.gameObject.SetActive(true);
            d.OnFadeFinished += (fx, shown) => {
                if (!shown)
                    fx.kill();
            };
            d.spawnInstant(false);
        }
        _timer = showTime;
    }

    void Update()
    {
        if (_timer < 0)
            return;

        _timer -= GameTime.deltaTime;
        if (_timer < 0)
            foreach (DustFx d in _dust)
                if (d != null)
                    d.doHide();
    }
}
