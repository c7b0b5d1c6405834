using UnityEngine;
using ttCore;

/// <summary>
/// Dust clouds (its inactive DustFx children) shown by doShow; they fade in, stay until showTime
/// has passed since doShow, fade out and are killed.
/// </summary>
class DustFxRoot : MonoBehaviour
{
    public float showTime = 6.0f;

    DustFx[] _dust;
    float _timer = -1;

    public void doShow()
    {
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
                d.doHide();
    }
}
