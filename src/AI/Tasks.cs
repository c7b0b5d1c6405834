/*
 * Behaviour tasks for actors, each implementing ITask with start, stop, stateFinished, process and
 * tryStop, and each receiving a TaskContext that gives access to the owner actor, its controller
 * and an optional world. Many tasks only pass an animation to the Task_WaitEnd, Task_Wait or
 * Task_WaitInfinity base classes, while the others drive the owner directly. Flags on the owner,
 * such as EnableHitAnimation, ActorVisible and MirrorX, are set in start and cleared or restored
 * in stop or tryStop. Timing ranges from Level.S.ModeData are read when a task starts rather than
 * when it is built, so the values current at start are the ones used.
 */
namespace AI
{
    using UnityEngine;
    using Core;

    /// <summary>
    /// Таск задержки с выходом по сигналу.
    /// </summary>
    class Task_WaitSignal : ITask
    {
        /// <summary>
        /// Animation state applied to the owner on start; it defaults to hide and is public, so it
        /// can be changed before start.
        /// </summary>
        public Actor.Anim _state;
        bool _enableHitAnim;

        public Task_WaitSignal(Actor.Anim state = Actor.Anim.hide, bool enableHitAnim = false)
        {
            _state = state;
            _enableHitAnim = enableHitAnim;
        }

        virtual public void start(TaskContext ctx) 
        {
            // start enables hit animation only when requested, and both stop and tryStop turn it
            // off again, so the flag does not outlive the task.
            ctx.owner.State = _state;
            ctx.owner.EnableHitAnimation = _enableHitAnim;
        }

        virtual public void stop(TaskContext ctx)
        {
            ctx.owner.EnableHitAnimation = false;
        }

        virtual public bool stateFinished(TaskContext ctx, Actor.Anim state)
        {
            return false;
        }

        virtual public bool process(TaskContext ctx, float dt)
        {
            // Without a world this returns true on the first call, so the task cannot wait forever
            // on a signal that has no source.
            return ctx.world != null ? ctx.world.isSignalReady() : true;
        }

        virtual public bool tryStop(TaskContext ctx)
        {
            ctx.owner.EnableHitAnimation = false;

            return true;
        }
    }

    class Task_Appear : Task_WaitEnd
    {
        public Task_Appear() 
            :base(Actor.Anim.appear)
        {}

        public override void start(TaskContext ctx)
        {
            base.start(ctx);

            // Visibility is turned on after base.start has applied the appear animation.
            ctx.owner.ActorVisible = true;
        }
    }

    class Task_Hide : Task_WaitEnd
    {
        bool _setInvisible;

        public Task_Hide(bool setInvisible = true)
            : base(Actor.Anim.hide)
        {
            _setInvisible = setInvisible;
        }

        public override void stop(TaskContext ctx)
        {
            base.stop(ctx);

            // A temporary controller always hides the actor on stop, even when the task was built
            // with setInvisible false.
            if (_setInvisible || ctx.controller.isTemporary)
            {
                ctx.owner.ActorVisible = false;
            }
        }
    }

    class Task_JumpUp : Task_WaitEnd
    {
        bool _isAppear;

        public Task_JumpUp(bool isAppear)
            : base(Actor.Anim.jumpUp)
        {
            _isAppear = isAppear;
        }

        public override void start(TaskContext ctx)
        {
            base.start(ctx);

            ctx.owner.jumpUp(_isAppear);
        }
    }

    class Task_JumpDown : Task_WaitEnd
    {
        public Task_JumpDown()
            : base(Actor.Anim.jumpDown)
        {}
    }

    /// <summary>
    /// Unlike the other jump tasks, this one has no base animation and finishes from the owner's
    /// jump state.
    /// </summary>
    class Task_JumpFly : ITask
    {
        bool _isAppear;

        public Task_JumpFly(bool appear)
        {
            _isAppear = appear;
        }

        public void start(TaskContext ctx)
        {
            ctx.owner.jumpFly(_isAppear);
        }

        public void stop(TaskContext ctx)
        {
            ctx.owner.jumpStop();
        }

        public bool stateFinished(TaskContext ctx, Actor.Anim state)
        {
            return false;
        }

        public bool process(TaskContext ctx, float dt)
        {
            // Returns true as soon as the owner reports it is no longer jumping.
            return !ctx.owner.isJumping();
        }

        public bool tryStop(TaskContext ctx)
        {
            // stop also calls jumpStop, so both paths leave the owner with its jump stopped.
            ctx.owner.jumpStop();

            return true;
        }
    }

    /// <summary>
    /// The parameterless constructor always calls waitTutorialEnd, while the other calls it only
    /// when waitTutorial is true.
    /// </summary>
    class Task_Fire : Task_WaitEnd
    {
        public Task_Fire()
            :base(Actor.Anim.fire, true)
        {
            waitTutorialEnd();
        }

        public Task_Fire(bool waitTutorial)
            : base(Actor.Anim.fire, true)
        {
            if (waitTutorial)
            {
                waitTutorialEnd();
            }
        }
    }

    class Task_Laugh : ITask
    {
        public Task_Laugh() 
        {}

        virtual public void start(TaskContext ctx)
        {
            // Delay is drawn from the banditWaitTime range, where x is the minimum and y the
            // maximum; with x = 1 and y = 3 it lies between 1 and 3.
            float delay = Random.Range(Level.S.ModeData.banditWaitTime.x, Level.S.ModeData.banditWaitTime.y);

            ctx.owner.play(Actor.Anim.laugh, false, -1, delay);

            // The flag is read and then cleared, so only one laugh gets the sLaughHit sound; later
            // laughs play sLaugh until the flag is set again.
            if (ctx.controller.isBigLaughNext)
            {
                ctx.controller.isBigLaughNext = false;

                GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sLaughHit);
            } 
            else
            {
                GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sLaugh);
            }

            ctx.owner.EnableHitAnimation = true;
        }

        virtual public void stop(TaskContext ctx)
        {
            ctx.owner.EnableHitAnimation = false;
        }

        virtual public bool stateFinished(TaskContext ctx, Actor.Anim state)
        {
            // Returns true for any state, while process never returns true, so the outcome of this
            // task rests on stateFinished alone.
            return true;
        }

        virtual public bool process(TaskContext ctx, float dt)
        {
            return false;
        }

        virtual public bool tryStop(TaskContext ctx)
        {
            return true;
        }
    }

    class Task_Idle : Task_WaitInfinity
    {
        public Task_Idle(Actor.Anim state = Actor.Anim.idle)
            :base(state)
        {}
    }

    class Task_Drop : Task_WaitEnd
    {
        public Task_Drop()
            :base(Actor.Anim.drop)
        {}
    }
	
    /// <summary>
    /// Таск открытия окна.
    /// </summary>
    class Task_OpenWindow : ITask
    {
        public Task_OpenWindow()
        {}

        public void start(TaskContext ctx)
        {
            if (ctx.world != null)
            {
                // With no world, start does nothing.
                ctx.world.openWindow();
            }
        }

        public void stop(TaskContext ctx)
        {
            // не нужно закрывать окно, т.к. это вызывает глюк :)
        }

        public bool stateFinished(TaskContext ctx, Actor.Anim state)
        {
            return true;
        }

        public bool process(TaskContext ctx, float dt)
        {
            // not self-finished
            return ctx.world == null;
        }

        public bool tryStop(TaskContext ctx)
        {
            // Always returns false and does nothing, so tryStop cannot cancel an opened window
            // through this task.
            return false;
        }
    }

    /// <summary>
    /// Таск закрытия окна.
    /// </summary>
    class Task_CloseWindow : ITask
    {
        /// <summary>
        /// When true, the window is closed only for a temporary controller.
        /// </summary>
        bool _onlyIfTemporary;

        public Task_CloseWindow(bool onlyIfTemporary = false)
        {
            _onlyIfTemporary = onlyIfTemporary;
        }

        public void start(TaskContext ctx)
        {
            // The close runs when the flag is off or the controller is temporary, and only if a
            // world exists.
            if (!_onlyIfTemporary || ctx.controller.isTemporary)
            {
                if (ctx.world != null)
                {
                    ctx.world.closeWindow(false);
                }
            }
        }

        public void stop(TaskContext ctx)
        {
        }

        public bool stateFinished(TaskContext ctx, Actor.Anim state)
        {
            return true;
        }

        public bool process(TaskContext ctx, float dt)
        {
            // The same condition as in start decides the result; when the close was skipped, this
            // returns true at once.
            if (!_onlyIfTemporary || ctx.controller.isTemporary)
            {
                return ctx.world == null;
            } else
            {
                return true;
            }
        }

        public bool tryStop(TaskContext ctx)
        {
            // Returns true only when the task was built with onlyIfTemporary set.
            return _onlyIfTemporary;
        }
    }

    /// <summary>
    /// Таск выполняется анонимный метод в момент активации.
    /// </summary>
    class Task_ExecAction : ITask
    {
        System.Action<IAIActor> _action;

        public Task_ExecAction(System.Action<IAIActor> a)
        {
            _action = a;
        }

        public void start(TaskContext ctx)
        {
            // A null action is allowed; start then does nothing.
            if (_action != null)
            {
                _action(ctx.owner);
            }
        }

        public void stop(TaskContext ctx)
        {
        }

        public bool stateFinished(TaskContext ctx, Actor.Anim state)
        {
            return true;
        }

        public bool process(TaskContext ctx, float dt)
        {
            // process, stateFinished and tryStop all return true, so the action runs once in start
            // and nothing else follows.
            return true;
        }

        public bool tryStop(TaskContext ctx)
        {
            return true;
        }
    }

    class Task_Drink : Task_Wait
    {
        public Task_Drink(float waitTimeMin, Actor.Anim idle)
            :base(waitTimeMin, waitTimeMin, idle)
        {
        }
    }

    class Task_BanditWait : Task_Wait
    {
        public Task_BanditWait(bool setIdle = true, bool executeOnce = false)
            :base(0, 0, setIdle, executeOnce)
        {}

        public override void start(TaskContext ctx)
        {
            // The zeros from the constructor are replaced here, before base.start runs, with the
            // current banditWaitTime range.
            _timeMin = Level.S.ModeData.banditWaitTime.x;
            _timeMax = Level.S.ModeData.banditWaitTime.y;

            base.start(ctx);
        }
    }

    class Task_BanditHideWait : Task_Wait
    {
        public Task_BanditHideWait(bool setIdle = true, bool executeOnce = false)
            : base(0, 0, setIdle, executeOnce, false)
        {
            // Set after the base constructor has run, so this value replaces whatever the base
            // assigned.
            _waitTNTFire = true;
        }

        public override void start(TaskContext ctx)
        {
            // As in Task_BanditWait, the range comes from banditHideTime and is assigned before
            // base.start.
            _timeMin = Level.S.ModeData.banditHideTime.x;
            _timeMax = Level.S.ModeData.banditHideTime.y;

            base.start(ctx);
        }
    }

    class Task_Hit : Task_WaitEnd
    {
        public Task_Hit()
            : base(Actor.Anim.hit)
        {}

        public override bool tryStop(TaskContext ctx)
        {
            // Unlike Task_WaitEnd, this override always returns false.
            return false;
        }
    }

    class Task_HitRifle : Task_WaitEnd
    {
        public Task_HitRifle()
            : base(Actor.Anim.hit_rifle)
        { }

        public override bool tryStop(TaskContext ctx)
        {
            // Same as Task_Hit, tryStop always returns false for the rifle hit.
            return false;
        }
    }

    /// <summary>
    /// Moves the owner horizontally at its Velocity until it leaves the screen, fading any playing
    /// AudioSource as the remaining path shrinks.
    /// </summary>
    class Task_Move : ITask
    {
        Actor.Anim _anim;
        float _pathLen;
        bool _inverse;
        /// <summary>
        /// Mirror state at start, restored in stop when the task flipped it.
        /// </summary>
        bool _prevMirror;

        public Task_Move(Actor.Anim anim)
        {
            _anim = anim;
        }

        public Task_Move(Actor.Anim anim, bool inverse)
        {
            _anim = anim;
            _inverse = inverse;
        }

        public void start(TaskContext ctx)
        {
            ctx.owner.State = _anim;

            _prevMirror = ctx.owner.MirrorX;

            if (_inverse)
            {
                // An inverse move flips MirrorX for the length of the task only.
                ctx.owner.MirrorX = !_prevMirror;
            }

            float velocity = ctx.owner.Velocity;
            float x = ctx.owner.Transform.localPosition.x;
            // The distance to the edge the actor is heading for: to x = 0 when velocity is
            // negative, otherwise to ScreenRect.width. For example, with a width of 10, x = 4 and
            // positive velocity, the length is 6.
            _pathLen = (velocity < 0) ? Mathf.Abs(x) : Mathf.Abs(Level.S.ScreenRect.width - x);
        }

        public void stop(TaskContext ctx)
        {
            if (_inverse)
            {
                ctx.owner.MirrorX = _prevMirror;
            }
        }

        public bool stateFinished(TaskContext ctx, Actor.Anim state)
        {
            return false;
        }

        public bool process(TaskContext ctx, float dt)
        {
            float x = ctx.owner.Transform.localPosition.x;
            float velocity = ctx.owner.Velocity;

            // The position advances by velocity times dt each call.
            x += velocity * dt;

            ctx.owner.Transform.setX(x);

            AudioSource audioSrc = ctx.owner.Transform.GetComponent<AudioSource>();
            // The check that _pathLen is above zero prevents dividing by zero when the actor
            // starts on the edge.
            if (audioSrc != null && audioSrc.isPlaying && _pathLen > 0 && GlobalSettings.S.soundEnabled)
            {
                float remainPathLen = (velocity < 0) ? Mathf.Abs(x) : Mathf.Abs(Level.S.ScreenRect.width - x);
                // Volume is the share of the path still ahead; with a length of 6 and 3 left, it
                // is 0.5.
                audioSrc.volume = remainPathLen / _pathLen;
            }

            // Returns true once x passes the edge in the direction of travel. A velocity of zero
            // never satisfies either branch.
            return (velocity < 0 && x < 0) || (velocity > 0 && x > Level.S.ScreenRect.width);
        }

        public bool tryStop(TaskContext ctx)
        {
            return true;
        }
    }
}
