/*
 * Task_WaitEnd plays one animation on the owner and finishes when the actor reports an animation
 * end, since process never returns true. It can hold the animation back while the tutorial panel
 * is visible. It can also refuse tryStop, which keeps AIController from switching modes until the
 * animation ends and the group advances.
 */
namespace AI
{
    class Task_WaitEnd : ITask
    {
        Actor.Anim _state;
        bool _enableHit;
        bool _force;
        bool _waitTutorialEnd;
        bool _waitingTutorial;
        /// <summary>
        /// -1 is the default passed to play when no time is given.
        /// </summary>
        float _time = -1.0f;
        /// <summary>
        /// When false, tryStop returns false, so a requested mode change waits until TaskGroup's
        /// switch calls applyTargetMode after this task ends.
        /// </summary>
        bool _canInterrupt = true;

        public Task_WaitEnd(Actor.Anim state, float time = -1)
        {
            _time = time;
            _state = state;
        }

        public Task_WaitEnd(Actor.Anim state, float time, bool enableHitAnimation)
        {
            _time = time;
            _state = state;
            _enableHit = enableHitAnimation;
        }

        public Task_WaitEnd(Actor.Anim state, float time, bool enableHitAnimation, bool force)
        {
            _time = time;
            _state = state;
            _enableHit = enableHitAnimation;
            _force = force;
        }

        public Task_WaitEnd(Actor.Anim state, bool enableHitAnimation)
        {
            _state = state;
            _enableHit = enableHitAnimation;
        }

        public Task_WaitEnd disableInterrupt()
        {
            _canInterrupt = false;
            return this;
        }

        public Task_WaitEnd waitTutorialEnd()
        {
            _waitTutorialEnd = true;
            return this;
        }

        public virtual void start(TaskContext ctx) {
            ctx.owner.EnableHitAnimation = _enableHit;
            // The panel is checked only here and in process; if it is hidden at start, the
            // animation starts at once.
            if (_waitTutorialEnd && TutorialPanel.S.tutorialVisible) {
                _waitingTutorial = true;
            } else {
                _waitingTutorial = false;
                ctx.owner.play(_state, _force, -1, _time);
            }
        }
        public virtual void stop(TaskContext ctx) { ctx.owner.EnableHitAnimation = false; }
        /// <summary>
        /// Any finished animation ends this task, not only _state, once _state has been started;
        /// while it is held back for the tutorial panel, none does.
        /// </summary>
        public virtual bool stateFinished(TaskContext ctx, Actor.Anim state) { return !_waitingTutorial; }
        public virtual bool process(TaskContext ctx, float dt) {
            // Polled on each process call; the held animation starts on the first call after the
            // panel hides.
            if (_waitingTutorial && !TutorialPanel.S.tutorialVisible) {
                _waitingTutorial = false;
                ctx.owner.play(_state, _force, -1, _time);
            }
            return false;
        }
        public virtual bool tryStop(TaskContext ctx)
        {
            if (!_canInterrupt)
                return false;
            ctx.owner.EnableHitAnimation = false;
            return true;
        }
    }
}
