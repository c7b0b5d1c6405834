/*
 * Defines small ITask steps for TaskGroup sequences. Each start acts on the owner actor, the
 * level, the tutorial, or the sound or effect systems, and process returns true once the step is
 * done. TaskGroup starts the following task only after process returns true, so each instant step
 * takes one process call. Task_Wait counts down a random time with optional pauses.
 * Task_WaitInfinity never ends by itself, so only a stop or a mode change moves past it.
 */
using UnityEngine;
using System;

namespace AI
{
    class Task_Wait : ITask
    {
        /// <summary>
        /// Bounds for the random wait, in the same units as the dt passed to process.
        /// </summary>
        protected float _timeMin, _timeMax;
        /// <summary>
        /// When set, the countdown holds while the level is in its tnt state.
        /// </summary>
        protected bool _waitTNTFire;
        float _timer;
        bool _setIdle;
        /// <summary>
        /// With _executeOnce, _executed is set by stop or tryStop. After that, start does nothing
        /// and process finishes at once, so a looping group passes over this step.
        /// </summary>
        bool _executeOnce, _executed;
        Actor.Anim _idle = Actor.Anim.idle;
        bool _enableHitAnim;
        bool _waitTutorialEnd;

        public Task_Wait waitTutorialEnd()
        {
            _waitTutorialEnd = true;
            return this;
        }

        public Task_Wait(float waitTimeMin, float waitTimeMax = -1.0f, bool setIdle = true, bool executeOnce = false, bool enableHitAnim = false)
        {
            _timeMin = waitTimeMin;
            // A non-positive maximum, including the -1 default, gives a fixed wait: for example
            // (2, -1) always waits 2.
            _timeMax = (waitTimeMax > 0.0f) ? waitTimeMax : waitTimeMin;
            _setIdle = setIdle;
            _executeOnce = executeOnce;
            _executed = false;
            _enableHitAnim = enableHitAnim;
        }

        public Task_Wait(float waitTimeMin, float waitTimeMax, Actor.Anim idle, bool executeOnce = false, bool enableHitAnim = false)
        {
            _timeMin = waitTimeMin;
            _timeMax = (waitTimeMax > 0.0f) ? waitTimeMax : waitTimeMin;
            // This overload always switches the owner to the given idle animation at start.
            _setIdle = true;
            _idle = idle;
            _executeOnce = executeOnce;
            _executed = false;
            _enableHitAnim = enableHitAnim;
        }

        public virtual void start(TaskContext ctx)
        {
            if (_executeOnce && _executed)
                return;
            ctx.owner.EnableHitAnimation = _enableHitAnim;
            if (_setIdle)
                ctx.owner.State = _idle;
            // Drawn anew at each start, so each pass through a looping group gets a new random
            // time.
            _timer = UnityEngine.Random.Range(_timeMin, _timeMax);
        }

        public void stop(TaskContext ctx)
        { _executed = true; ctx.owner.EnableHitAnimation = false; }

        /// <summary>
        /// Animation ends never finish a wait; only the timer does.
        /// </summary>
        public bool stateFinished(TaskContext ctx, Actor.Anim state) { return false; }
        public bool process(TaskContext ctx, float dt)
        {
            if (_executeOnce && _executed)
                return true;

            // These held checks return before the timer is reduced, so held time is not counted.
            if (_waitTNTFire && Level.S.LevelState == Level.State.tnt)
                return false;

            if (_waitTutorialEnd && TutorialPanel.S.tutorialVisible)
                return false;

            _timer -= dt;
            return _timer <= 0.0f;
        }

        public bool tryStop(TaskContext ctx)
        { _executed = true; ctx.owner.EnableHitAnimation = false; return true; }
    }

    class Task_WaitInfinity : ITask
    {
        Actor.Anim _state;

        /// <summary>
        /// Actor.Anim.EMPTY keeps the owner's current animation.
        /// </summary>
        public Task_WaitInfinity(Actor.Anim state = Actor.Anim.EMPTY)
        {
            _state = state;
        }

        public virtual void start(TaskContext ctx) { if (_state != Actor.Anim.EMPTY) ctx.owner.State = _state; }
        public virtual void stop(TaskContext ctx) { }
        public virtual bool stateFinished(TaskContext ctx, Actor.Anim state) { return false; }
        public virtual bool process(TaskContext ctx, float dt) { return false; }
        /// <summary>
        /// Returning true lets a mode change leave this step at any time.
        /// </summary>
        public virtual bool tryStop(TaskContext ctx) { return true; }
    }

    class Task_Set : ITask
    {
        Actor.Anim _state;

        public Task_Set(Actor.Anim state)
        {
            _state = state;
        }

        public virtual void start(TaskContext ctx) { ctx.owner.State = _state; }
        public virtual void stop(TaskContext ctx) { }
        /// <summary>
        /// Any finished animation or the next process call completes this step.
        /// </summary>
        public virtual bool stateFinished(TaskContext ctx, Actor.Anim state) { return true; }
        public virtual bool process(TaskContext ctx, float dt) { return true; }
        public virtual bool tryStop(TaskContext ctx) { return true; }
    }

    /// <summary>
    /// Does nothing and completes at once. Because TaskGroup can jump to a task by its type, such a
    /// step can mark a position in a group.
    /// </summary>
    class Task_Anchor : ITask
    {
        public Task_Anchor()
        {
        }

        public virtual void start(TaskContext ctx) { }
        public virtual void stop(TaskContext ctx) { }
        public virtual bool stateFinished(TaskContext ctx, Actor.Anim state) { return true; }
        public virtual bool process(TaskContext ctx, float dt) { return true; }
        public virtual bool tryStop(TaskContext ctx) { return true; }
    }

    class Task_WaitTutorial : ITask
    {
        bool _setIdle;

        public Task_WaitTutorial(bool setIdle = false)
        {
            _setIdle = setIdle;
        }

        public virtual void start(TaskContext ctx) { if (_setIdle) ctx.owner.State = Actor.Anim.idle; }
        public virtual void stop(TaskContext ctx) { }
        public virtual bool stateFinished(TaskContext ctx, Actor.Anim state) { return true; }
        /// <summary>
        /// Finishes on the first process call made while the tutorial panel is hidden.
        /// </summary>
        public virtual bool process(TaskContext ctx, float dt) { return !TutorialPanel.S.tutorialVisible; }
        public virtual bool tryStop(TaskContext ctx) { return true; }
    }

    class Task_TutorialStage : ITask
    {
        GameData.Player.TutorialStage _stage;
        bool _isCompleted;
        TutorialPanel.Mode _mode;        

        /// <summary>
        /// _isCompleted stays false here, so start tries to begin the stage.
        /// </summary>
        public Task_TutorialStage(GameData.Player.TutorialStage stage, TutorialPanel.Mode tutMode)
        {
            _stage = stage;
            _mode = tutMode;
        }

        /// <summary>
        /// With isCompleted false, start begins the stage and shows the panel with _mode at its
        /// default value.
        /// </summary>
        public Task_TutorialStage(GameData.Player.TutorialStage stage, bool isCompleted)
        {
            _isCompleted = isCompleted;
            _stage = stage;
        }

        public virtual void start(TaskContext ctx)
        {
            // The panel is shown only when tryStartStage reports that the stage started.
            if (_isCompleted)
                Level.S.tutorial.completeStage(_stage);
            else if(Level.S.tutorial.tryStartStage(_stage))
                TutorialPanel.S.showAndLink(ctx.owner.Transform, _mode, 5);
        }
        public virtual void stop(TaskContext ctx) { }
        public virtual bool stateFinished(TaskContext ctx, Actor.Anim state) { return true; }
        public virtual bool process(TaskContext ctx, float dt) { return true; }
        public virtual bool tryStop(TaskContext ctx) { return true; }
    }

    class Task_PlaySound : ITask
    {
        AudioClip _clip;
        bool _looped;

        public Task_PlaySound(AudioClip clip, bool looped = false)
        {
            _clip = clip;
            _looped = looped;
        }

        /// <summary>
        /// A looped sound is attached to the owner's transform and keeps playing after this step
        /// completes; Task_StopLoopedSound ends it. A one-shot goes through the shared prefabs
        /// player instead.
        /// </summary>
        public virtual void start(TaskContext ctx)
        {
            if (_looped)
                ctx.owner.Transform.playLoopedSound2D(_clip, true);
            else
                GameManager.S.prefabs.playOneShot(_clip, false);                
        }
        public virtual void stop(TaskContext ctx) { }
        public virtual bool stateFinished(TaskContext ctx, Actor.Anim state) { return true; }
        public virtual bool process(TaskContext ctx, float dt) { return true; }
        public virtual bool tryStop(TaskContext ctx) { return true; }
    }

    class Task_PlayFx : ITask
    {
        GameObject _prefab;

        public Task_PlayFx(GameObject prefab)
        {
            _prefab = prefab;
        }

        public virtual void start(TaskContext ctx) {
            Transform tr = ctx.owner.Transform;
            // The effect takes the owner's world position, rotation and lossy scale at the moment
            // the step starts.
            Vector3 scale = tr.lossyScale; Vector3 pos = tr.position; Quaternion rot = tr.rotation;
            GameManager.S.sfxManager.spawnInstant(pos, rot, _prefab, scale,
                Particles.SfxManager.SpawnPosition.relative, 1.0f, false);
        }
        public virtual void stop(TaskContext ctx) { }
        public virtual bool stateFinished(TaskContext ctx, Actor.Anim state) { return true; }
        public virtual bool process(TaskContext ctx, float dt) { return true; }
        public virtual bool tryStop(TaskContext ctx) { return true; }
    }

    class Task_StopLoopedSound : ITask
    {
        public Task_StopLoopedSound()
        {
        }

        public virtual void start(TaskContext ctx) { ctx.owner.Transform.stopLoopedSound2D(); }
        public virtual void stop(TaskContext ctx) { }
        public virtual bool stateFinished(TaskContext ctx, Actor.Anim state) { return true; }
        public virtual bool process(TaskContext ctx, float dt) { return true; }
        public virtual bool tryStop(TaskContext ctx) { return true; }
    }

    class Task_SetVisible : ITask
    {
        bool _visible;

        public Task_SetVisible(bool v)
        {
            _visible = v;
        }

        public virtual void start(TaskContext ctx) { ctx.owner.ActorVisible = _visible; }
        public virtual void stop(TaskContext ctx) { }
        /// <summary>
        /// Unlike the other instant steps, an animation end does not complete it; the next process
        /// call does.
        /// </summary>
        public virtual bool stateFinished(TaskContext ctx, Actor.Anim state) { return false; }
        public virtual bool process(TaskContext ctx, float dt) { return true; }
        public virtual bool tryStop(TaskContext ctx) { return true; }
    }
}
