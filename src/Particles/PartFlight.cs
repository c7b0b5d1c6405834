using UnityEngine;
using Core;

namespace Particles
{
    /// <summary>
    /// Flight of a broken part (DMG_PART_*): thrown up and to one side, spinning, pulled down harder
    /// as it flies; opaque for DMG_PART_FLY_TIME, then fading over DMG_PART_FLY_BLEND_TIME.
    /// </summary>
    struct PartFlight
    {
        Vector3 _velocity;
        float _spin;
        float _time;

        /// <summary>
        /// side: the x direction (sign), 0 = either.
        /// </summary>
        public void start(float side)
        {
            float sign = side > 0 ? 1 : side < 0 ? -1 : Random.Range(0, 2) * 2 - 1;
            Vector2 dir = new Vector2(sign * Random.Range(0.2f, 1f), Random.Range(0.5f, 1f)).normalized;
            _velocity = dir * GameConstants.DMG_PART_SPEED_RND.randomRange();
            _spin = -sign * GameConstants.DMG_PART_ROTATE_RND.randomRange();
            _time = 0;
        }

        /// <summary>
        /// Moves t by dt of flight; returns the alpha, 0 once the flight is over.
        /// </summary>
        public float update(Transform t, float dt)
        {
            const float fly = GameConstants.DMG_PART_FLY_TIME, blend = GameConstants.DMG_PART_FLY_BLEND_TIME;
            _time += dt;
            t.position += (_velocity + (_time / (fly + blend)) * GameConstants.DMG_PART_GRAVITY) * dt;
            t.rotation *= Quaternion.AngleAxis(_spin * dt, Vector3.forward);
            return Mathf.Clamp01(1 - (_time - fly) / blend);
        }
    }
}
