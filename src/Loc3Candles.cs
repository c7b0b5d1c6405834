/*
 * A candle holder that gathers its child candles and, in rifle mode, falls and explodes. Each
 * hidden candle is removed from the list and advances the tutorial, and in pistol mode it also
 * adds a bandit cheer and a sound. With the rifle, the first hit hides every candle, and a hit
 * after the list is empty starts the fall. doFallDown can also be called from outside. Update
 * accelerates the fall to the end height, then kills the Destructable.
 */
using UnityEngine;
using AI;
using Core;
using GameData;

class Loc3Candles : MonoBehaviour, IUserIntractive
{
    public AudioClip sHit;
    public AudioClip sHitAll;

    public float fallDistance = 100.0f;
    public float fallAccelration = 300.0f;

    protected enum State
    {
        idle,

        candlesHidden,
        fallingDown,
        exploded
    };

    /// <summary>
    /// Update acts only in fallingDown; exploded ends the movement.
    /// </summary>
    State _state = State.idle;
    float _endY;
    float _speed;
    System.Collections.Generic.List<Loc3CandleLight> _lights;

    void Start()
    {
        if (!Application.isPlaying)
            return;

        GetComponent<Destructable>().inputEnabled = false;

        if(GameManager.S.player.currentWeapon != Weapon.rifle)
        {
            collider.enabled = false;
        }

        // Fixed at Start in local space, e.g. a local y of 300 with fallDistance 100 ends at 200.
        _endY = transform.localPosition.y - fallDistance;

        _lights = new System.Collections.Generic.List<Loc3CandleLight>(transform.GetComponentsInChildren<Loc3CandleLight>());
        foreach(var light in _lights)
        {
            light.OnCandleHidden += (l) =>
                {
                    // Removing the candle first lets _nextTutorialCandle point at the next
                    // remaining one, or complete the stage when none remain.
                    _lights.Remove(l);

                    _nextTutorialCandle();
                    if(GameManager.S.player.currentWeapon == GameData.Weapon.pistol)
                    {
                        Level.S.addCheerBandit(4, GameConstants.BANDIT_CHEER_TIME);
                        GameManager.S.prefabs.playOneShot(sHit, false);
                    }
                };
        }

        Level.S.tutorial.onJokeActivation += (stage) =>
        {
            if(stage == Player.TutorialStage.lv5_candles)
            {
                _nextTutorialCandle();
                return true;
            }
            return false;
        };
    }

    void _nextTutorialCandle()
    {
        if (Level.S.tutorial.currentStage != Player.TutorialStage.lv5_candles)
            return;

        if(_lights.Count > 0)
        {
            TutorialPanel.S.showAndLink(_lights[0].transform, TutorialPanel.Mode.press, 5.0f);
        }
        else
        {
            Level.S.tutorial.completeStage(Player.TutorialStage.lv5_candles);
        }
    }

    void Update()
    {
        if (_state != State.fallingDown)
            return;
        
        float delta = ttCore.GameTime.deltaTime;
        // Speed grows with time and the position moves by the new speed: with acceleration 300 and
        // a 0.1 s frame from rest, speed becomes 30 and y drops by 3.
        _speed += delta * fallAccelration;

        float localY = transform.localPosition.y;
        localY -= delta * _speed;

        // A step past the end height is clamped to it before the object is killed.
        if (localY < _endY)
        {
            localY = _endY;

            transform.setY(localY);

            _state = State.exploded;
            GetComponent<Destructable>().kill();
            return;
        }
        else
        {
            transform.setY(localY);
        }
    }

    public void onHitTest(Vector3 point, GameData.Weapon weapon, GameObject obj)
    {
        if (GameManager.S.player.currentWeapon != GameData.Weapon.rifle)
            return;

        if (_state == State.idle)
        {
            // Each candle starts its hide clip here, but leaves the list only when that clip
            // completes, so the list is not changed during this loop.
            foreach(var light in _lights)
                light.onHitTest(Vector3.zero, weapon, obj);

            GameManager.S.prefabs.playOneShot(sHitAll, false);
            _state = State.candlesHidden;
        }
        else if(_state == State.candlesHidden && _lights.Count == 0)
        {
            doFallDown();
        }
    }

    public void doFallDown()
    {
        foreach (var light in _lights)
            light.onHitTest(Vector3.zero, Weapon.none, light.gameObject);

        collider.enabled = false;
        _state = State.fallingDown;
    }
}
