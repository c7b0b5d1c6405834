namespace ttCore {
    /// <summary>
    /// A value moving linearly toward a target over a time advanced by TimePass.
    /// </summary>
    class EnvelopeF {
        float _value, _from, _to, _time, _elapsed;
        bool _fading, _justFinished;

        public EnvelopeF() { }
        public EnvelopeF(float initial) { _value = _to = initial; }

        /// <summary>
        /// Jump to value, no fade.
        /// </summary>
        public void Set(float value) {
            _value = _from = _to = value;
            _fading = _justFinished = false;
        }

        /// <summary>
        /// Go to value over time seconds; 0 = at once.
        /// </summary>
        public void Set(float value, float time) { SetWithTime(value, time); }

        /// <summary>
        /// Ramp from the current value to target over time seconds (lasts time even if already there).
        /// </summary>
        public void SetWithTime(float target, float time) {
            if (time <= 0) {
                Set(target);
                return;
            }
            _from = _value;
            _to = target;
            _time = time;
            _elapsed = 0;
            _fading = true;
            _justFinished = false;
        }

        public void TimePass(float dt) {
            _justFinished = false;
            if (!_fading)
                return;
            _elapsed += dt;
            if (_elapsed >= _time) {
                _value = _to;
                _fading = false;
                _justFinished = true;
            } else
                _value = _from + (_to - _from) * (_elapsed / _time);
        }

        public float Get() { return _value; }
        public bool IsFading() { return _fading; }

        /// <summary>
        /// True after the TimePass that reached the target.
        /// </summary>
        public bool JustFinished() { return _justFinished; }

        public void FinishNow() {
            _value = _to;
            _fading = false;
        }
    }
}
