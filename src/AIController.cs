/*
 * Drives an actor's AI as a set of modes, each backed by one TaskGroup that the subclass builds in
 * _init. Setting Mode records a target mode, and the switch happens only when the current group
 * agrees to stop. That is either at once, or later when a group step calls applyTargetMode. Update
 * processes the current group on every unpaused frame and stateFinished forwards animation ends;
 * both stop the group when it reports completion. bind must run first to create the context and
 * groups; restart then enables all modes and starts the target.
 */
using System;
using UnityEngine;
using AI;

abstract class AIController : MonoBehaviour
{
    public enum AIMode
    {
        normal, action, wound, laugh, cheer, death, dead, __COUNT, notinit = -1
    }

    public bool singleInstance;
    TaskContext _ctx;
    public Action<AIMode> OnModeChanged;
	public bool isTemporary { get; set; } public bool isBigLaughNext { get; set; }

    public bool CanSideSpawn = true;
    public bool initialVisible;
    TaskGroup[] _root = new TaskGroup[(int)AIMode.__COUNT];
    /// <summary>
    /// All false until restart, so before that only dead passes modeEnabled.
    /// </summary>
    bool[] _enabledMode = new bool[(int)AIMode.__COUNT];
    AIMode _mode = AIMode.notinit;
    AIMode _targetMode = AIMode.notinit;

    public IAIActor AIActor { get { return _ctx.owner; } }
    public AIMode Mode { get { return _mode; }
        set
        {
            // Setting the value that is already the target does nothing, even if the switch is
            // still pending.
            if (_targetMode != value)
            {
                if (value == AIMode.notinit || !modeEnabled(value))
                    return;
                _targetMode = value;
                applyTargetMode();
            }
        }
    }

    public override string ToString()
    {
        return "{m=" + _mode + " t=" + _targetMode
            + " task=" + ((_mode != AIMode.notinit && _root[(int)_mode] != null) ? _root[(int)_mode].ToString() : "null") + "}";
    }

    public bool trySetMode(AIMode mode)
    {
        if (!modeEnabled(mode))
            return false;
        Mode = mode;
        return true;
    }

    public void disableMode(AIMode mode)
    {
        _enabledMode[(int)mode] = false;
    }

    public bool modeEnabled(AIMode mode)
    {
        // dead needs no group and cannot be disabled.
        return mode == AIMode.dead || (_root[(int)mode] != null && _enabledMode[(int)mode]);
    }

    protected abstract void _init(ref TaskGroup[] root);
    public abstract bool IsHalfSpawn { get; }
    /// <summary>
    /// Both need the mode switch to be complete: with a switch from normal to death still pending,
    /// IsAlive and IsDead are both false.
    /// </summary>
    public bool IsAlive { get { return _mode == _targetMode && _mode != AIMode.death && _mode != AIMode.dead && _mode != AIMode.notinit; } }
    public bool IsDead { get { return _mode == _targetMode && (_mode == AIMode.dead || _mode == AIMode.notinit); } }

    public void restart()
    {
        _ctx.owner.ActorVisible = initialVisible;
        _ctx.owner.EnableHitAnimation = false;
        _mode = AIMode.notinit;
        for (int i = 0; i < _enabledMode.Length; ++i)
            _enabledMode[i] = true;
        // An earlier target other than notinit is kept and started instead of normal.
        if (_targetMode == AIMode.notinit)
            _targetMode = AIMode.normal;
        applyTargetMode();
    }

	public void bind(IAIActor owner, IAIWorld world)
	{
		if (_ctx == null)
		{
			_ctx = new TaskContext {
				owner = owner, world = world, controller = this
			};
			_init(ref _root);
			_ctx.owner.ActorVisible = initialVisible;
		}
		else
		{
			_ctx.owner = owner;
			_ctx.world = world;
			// A null world resets both modes, which makes Update and stateFinished do nothing.
			if (world == null)
				_targetMode = _mode = AIMode.notinit;
		}
	}

	public bool applyTargetMode()
	{
		if (_targetMode != _mode && tryStop())
		{
			AIMode oldMode = _mode;
			_mode = _targetMode;
			// Listeners hear of the new mode before the old group is stopped and the new one
			// started.
			if (OnModeChanged != null)
				OnModeChanged(_mode);
			Type taskInNextMode = null;
			if (oldMode != AIMode.notinit)
			{
				TaskGroup taskOldMode = _root[(int)oldMode];
				if (taskOldMode != null)
				{
					taskOldMode.stop(_ctx);
					taskInNextMode = taskOldMode.TaskInNextMode;
				}
			}

			if (_mode != AIMode.dead)
			{
				TaskGroup task = _root[(int)_mode];
				if (task != null)
					task.start(_ctx, taskInNextMode);
			}
			else
			{
				// dead has no group to run; the actor and, when present, the world are told
				// instead.
				_ctx.owner.onActorDead();
				if (_ctx.world != null)
				{
					_ctx.world.closeWindow(true);
					_ctx.world.onActorDead();
				}
			}
			return true;
		}
		return false;
	}

	public void stateFinished(Actor.Anim state)
	{
		if (IsDead || _mode == AIMode.notinit || _ctx == null)
			return;
		TaskGroup task = _root[(int)_mode];
		if (task != null && task.stateFinished(_ctx, state))
			task.stop(_ctx);
	}

	public void Update()
	{
		if (IsDead || _mode == AIMode.notinit || _ctx == null)
			return;
		if (ttCore.GameTime.gamePaused)
			return;
		TaskGroup task = _root[(int)_mode];
		if (task != null && task.process(_ctx, ttCore.GameTime.deltaTime))
			task.stop(_ctx);
	}

	public bool tryStop()
	{
		if (IsDead || _mode == AIMode.notinit)
			return true;
		TaskGroup task = _root[(int)_mode];
		if (task != null)
			return task.tryStop(_ctx);
		return true;
	}

	public void forceStop()
	{
		if (IsDead || _mode == AIMode.notinit)
			return;
		TaskGroup task = _root[(int)_mode];
		if (task != null)
			task.stop(_ctx);
		// Marks the actor dead directly, without OnModeChanged or the death callbacks in
		// applyTargetMode.
		_targetMode = _mode = AIMode.dead;
	}

	public abstract void onShoot();
}
