/*
 * Tracks defence hit points from the level data and spreads them evenly over the destructible
 * parts of up to three item roots, so the items break apart as hits land. Each onHit takes one
 * point and removes parts from the first remaining item whenever a part's share of life runs out.
 * At zero points, kill defers breaking everything left to LateUpdate.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Core;

[RequireComponent(typeof(Destructable))]
class PlayerPlace : MonoBehaviour
{
    [SerializeField]
    public Transform root;
    [SerializeField]
    public DestructableRoot item1;
    [SerializeField]
    public DestructableRoot item2;
    [SerializeField]
    public DestructableRoot item3;

    private int _hitPoints;

    private int _partsCount;
    private float _partLife;
    private float _partLifeCurrent;
    private List<DestructableRoot> _items;

    public bool IsAlive { get; private set; }

    public void Start()
    {
        if (!Application.isPlaying)
            return;

        _items = new List<DestructableRoot>();

        if (item1 != null) _items.Add(item1);
        if (item2 != null) _items.Add(item2);
        if (item3 != null) _items.Add(item3);

        int count = 0;
        foreach (DestructableRoot dr in _items)
            count += dr.RemainItems;

        int hp = Level.S.Data.heroDefenceHP;
        _hitPoints = hp;

        // Life per part: 10 hp over 4 parts gives 2.5, so parts fall on the 3rd, 5th, 8th and 10th
        // hit. With no parts it is 0, and onHit never removes any.
        _partLifeCurrent = _partLife = count > 0 ? ((float)hp / count) : 0.0f;
        IsAlive = true;
    }

    public void onHit()
    {
        if (_hitPoints <= 0)
            return;

        _hitPoints--;

        _partLifeCurrent--;
        // Loops because a share below 1 covers several parts per hit: 2 hp over 5 parts gives 0.4,
        // so the first hit removes two parts and leaves 0.2, and the second removes the other
        // three.
        while (_partLife > 0.0f && _partLifeCurrent <= 0.0f)
        {
            _partLifeCurrent += _partLife;
            if( _items.Count > 0 )
            {
                DestructableRoot item = _items.First();
                item.killNext();
                if( item.RemainItems == 0 )
                {
                    Destructable de = item.GetComponent<Destructable>();
                    if (de != null)
                        de.kill();

                    _items.Remove(item);
                }
            }
        }

        if (_hitPoints <= 0)
            kill();
    }

    private bool _needKill = false;

    void LateUpdate()
    {
        if(_needKill)
        {
            _needKill = false;
            foreach (DestructableRoot dr in _items)
            {
                dr.killAll();

                Destructable de = dr.GetComponent<Destructable>();
                if (de != null)
                    de.kill();
            }
        }
    }

    public void kill()
    {
        if (!IsAlive)
            return;

        // Clearing IsAlive first makes repeated kill calls do nothing.
        IsAlive = false;

        _needKill = true;
        _hitPoints = 0;
    }
}
