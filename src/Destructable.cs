using System;
using UnityEngine;
using Core;
using GameData;
using ttCore;

/// <summary>
/// Breakable scene piece: a shot goes to its DestructableRoot if it has one, else costs a hit point
/// (a rifle shot all of them). Broken, it explodes, raises OnDestroy and, unless a handler returned
/// true, flies off and hides.
/// </summary>
class Destructable : MonoBehaviour, IUserIntractive
{
    public bool inputEnabled = true;
    public bool hitByPistol = false;
    public bool autodisable = true;
    public int hitPoints = 1;

    /// <summary>
    /// true = the handler takes care of the object (no flight, no hiding, it can break again);
    /// false = break as usual.
    /// </summary>
    public Func<Destructable, bool> OnDestroy;

    int _damage;
    bool _broken;
    bool _flying;
    Particles.PartFlight _flight;

    public void onHitTest(Vector3 point, Weapon weapon, GameObject obj)
    {
        if (!inputEnabled || _broken || (weapon == Weapon.pistol && !hitByPistol))
            return;

        for (Transform t = transform.parent; t != null; t = t.parent)
        {
            DestructableRoot root = t.GetComponent<DestructableRoot>();
            if (root != null)
            {
                root.onHitTest(this, weapon, obj);
                return;
            }
        }
        damageObject(point, weapon);
    }

    /// <summary>
    /// true = destroyed by this hit.
    /// </summary>
    public bool damageObject(Vector3 point, Weapon weapon)
    {
        if (_broken)
            return false;

        _damage += weapon == Weapon.rifle ? hitPoints : 1;
        if (_damage < hitPoints)
            return false;

        _break(transform.position.x - point.x);
        return true;
    }

    public void kill()
    {
        if (!_broken)
            _break(0);
    }

    void _break(float side)
    {
        _broken = true;
        GameManager.S.sfxManager.explode(gameObject);

        bool handled = false;
        if (OnDestroy != null)
            foreach (Func<Destructable, bool> h in OnDestroy.GetInvocationList())
                handled |= h(this);
        if (handled)
        {
            // Kept whole: it can break again (a shot menu button that stays in its window).
            _broken = false;
            _damage = 0;
            return;
        }

        if (collider != null)
            collider.enabled = false;
        // In front of the scene while it flies, as Windmill's parts.
        Camera cam = Camera.main;
        if (cam != null)
            transform.setGlobalZ(cam.transform.position.z + cam.nearClipPlane + 10);
        _flight.start(side);
        _flying = true;
    }

    void Update()
    {
        if (!_flying)
            return;

        float alpha = _flight.update(transform, GameTime.deltaTime);
        tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
        if (sprite != null)
            sprite.color = sprite.color.setA(alpha);
        if (alpha > 0)
            return;

        _flying = false;
        this.setVisible(false);
        if (autodisable)
            gameObject.SetActive(false);
    }
}
