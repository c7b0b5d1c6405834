using System;
using UnityEngine;

namespace ttCore {
    /// <summary>
    /// Game clock: pause and terminate flags, and a time scale that can ramp (slow motion).
    /// </summary>
    static class GameTime {
        static bool _paused, _terminating;
        static float _scale = 1, _targetScale = 1, _rampSpeed, _dt, _dtUnscaled;

        public static Action<bool> OnGamePaused;
        public static Action OnGameTerminating;

        public static bool gamePaused {
            get { return _paused; }
            set {
                if (_paused == value)
                    return;
                _paused = value;
                if (OnGamePaused != null)
                    OnGamePaused(value);
            }
        }

        public static bool gameTerminating {
            get { return _terminating; }
            set {
                _terminating = value;
                if (value && OnGameTerminating != null)
                    OnGameTerminating();
            }
        }

        /// <summary>
        /// Scaled seconds of this frame; 0 while paused.
        /// </summary>
        public static float deltaTime { get { return _paused ? 0 : _dt; } }

        /// <summary>
        /// Real seconds of this frame.
        /// </summary>
        public static float deltaTimeUnscaled { get { return _dtUnscaled; } }

        /// <summary>
        /// speed 0 sets the scale at once, else it moves toward scale by speed units per second.
        /// </summary>
        public static void setTimeScale(float scale, float speed = 0) {
            _targetScale = scale;
            _rampSpeed = speed;
            if (speed <= 0)
                _scale = scale;
        }

        /// <summary>
        /// Once per frame, before any deltaTime read. The ramp stands still while paused.
        /// </summary>
        public static void updateTimeScale() {
            _dtUnscaled = Time.deltaTime;
            if (!_paused && _scale != _targetScale) {
                float step = _rampSpeed * _dtUnscaled;
                _scale = Math.Abs(_targetScale - _scale) <= step ? _targetScale : _scale + Math.Sign(_targetScale - _scale) * step;
            }
            _dt = _dtUnscaled * _scale;
        }
    }
}
