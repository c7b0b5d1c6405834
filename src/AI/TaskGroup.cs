/*
 * Runs an ordered list of tasks for one AI mode, one at a time. process starts the current task
 * and advances when that task reports completion. Without a next mode the group wraps back to its
 * first task. With a next mode, reaching the end checks the optional condition and then either
 * loops again or hands control to the controller's target mode or next mode. A required task type
 * given to start makes the next process jump to the first matching task, looking inside wrapping
 * folder tasks too.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace AI
{
	class TaskGroup : ITask
	{
		List<ITask>			_tasks = new List<ITask>();
		/// <summary>
		/// -1 means no task is running; process then checks the condition and starts a task.
		/// </summary>
		int					_currentTask = -1;
		ICondition			_condition;
		/// <summary>
		/// Consumed by the next process call and then cleared.
		/// </summary>
		Type				_gotoTask;
		AIController.AIMode	_nextMode = AIController.AIMode.notinit;
        /// <summary>
        /// Read by AIController when it leaves this group's mode, and passed to the next mode's
        /// group start as its required task type.
        /// </summary>
        public Type TaskInNextMode { get; set; }

		public TaskGroup()
		{
		}

		public TaskGroup(ICondition condition, AIController.AIMode nextMode)
		{
			_condition = condition;
			_nextMode = nextMode;
		}

		public TaskGroup(AIController.AIMode nextMode)
		{
			_nextMode = nextMode;
		}

        public TaskGroup(AIController.AIMode nextMode, Type taskInNextMode)
        {
            _nextMode = nextMode;
            TaskInNextMode = taskInNextMode;
        }

		public static TaskGroup single(ITask task, AIController.AIMode nextMode)
		{
			return new TaskGroup(nextMode).add(task);
		}

		public static TaskGroup single(ITask task)
		{
			return new TaskGroup().add(task);
		}

        public static TaskGroup death(ITask task)
        {
            return new TaskGroup(AIController.AIMode.dead).add(task);
        }

		/// <summary>
		/// Example: with the second task running this gives "[task(1)=" followed by that task's own
		/// text and "]".
		/// </summary>
		public override string ToString()
		{
			return "[task(" + _currentTask + ")=" +
				((_currentTask >= 0) ? _tasks[_currentTask].ToString() : "none") + "]";
		}

		/// <summary>
		/// Null tasks are ignored; returns this group so calls can be chained.
		/// </summary>
		public TaskGroup add(ITask task)
		{
			if (task != null)
				_tasks.Add(task);
			return this;
		}

		public TaskGroup addWithJokes(ITask task)
		{
			if (task != null)
				_tasks.Add(new Task_CheckJokes(task));
			return this;
		}

		public TaskGroup remove(ITask task)
		{
			_tasks.Remove(task);
			return this;
		}

		public void start(TaskContext ctx)
		{
			_currentTask = -1;
			_gotoTask = null;
		}

		public void start(TaskContext ctx, Type requiredTask)
		{
			_currentTask = -1;
			_gotoTask = requiredTask;
		}

		public void stop(TaskContext ctx)
		{ // forced stop
			if (_currentTask >= 0)
			{
				ITask task = _tasks[_currentTask];
				task.stop(ctx);
			}
		}

		/// <summary>
		/// Returns true when nothing is running.
		/// </summary>
		public bool tryStop(TaskContext ctx) // return true if current task was stopped
		{ // stop task if can be stopped
			if (_currentTask >= 0)
			{
				ITask task = _tasks[_currentTask];
				return task.tryStop(ctx);
			}
			return true;
		}

		public bool stateFinished(TaskContext ctx, Actor.Anim state)
		{
			if (_tasks.Count == 0)
				return true;
			if (_currentTask < 0)
				return true;
			ITask task = _tasks[_currentTask];
			if (task.stateFinished(ctx, state))
			{
				_switchTask(ctx, 0.0f);
				if (_currentTask < 0)
					return true;
				// does not start new task because stateFinished for this. do it in process later if allow
			}
			return false;
		}

		/// <summary>
		/// Stops the finished task, then lets a pending mode change win before advancing. Past the
		/// end with a next mode set, the group resets to -1 and switches modes unless the condition
		/// still holds. Otherwise the index wraps: with 3 tasks it goes 2, then 3, then 0.
		/// </summary>
		void _switchTask(TaskContext ctx, float dt)
		{
			ITask task;
			if (_currentTask >= 0)
			{
				task = _tasks[_currentTask];
				task.stop(ctx);
			}

			// When a pending mode switch succeeds here, this group stops advancing and the new
			// mode's group has already been started.
			if (ctx.controller.applyTargetMode())
				return;

			_currentTask++;
			if (_currentTask >= _tasks.Count && _nextMode != AIController.AIMode.notinit)
				if (_condition == null || !_condition.check(ctx, dt))
				{
					_currentTask = -1;
					if (!ctx.controller.applyTargetMode())
						ctx.controller.Mode = _nextMode; // fallback to next mode
					return;
				}
			_currentTask %= _tasks.Count;
			task = _tasks[_currentTask];
			task.start(ctx);
		}

		public bool process(TaskContext ctx, float dt)
		{
			if (_tasks.Count == 0)
				return true;
			ITask task = null;
			if (_currentTask >= 0)
			{
				task = _tasks[_currentTask];
			}
			else
			{
				// A failing condition makes the group report completion without starting anything.
				if (_condition != null && !_condition.check(ctx, dt))
					return true;
				_currentTask = 0;

				if (_gotoTask != null)
				{
					// No match leaves the index at 0, so the first task runs.
					for (int i = 0; i < _tasks.Count; ++i)
					{
						task = _tasks[i];

						// simple case
						if (_gotoTask.IsAssignableFrom(task.GetType()))
						{ _currentTask = i; break; }

						// task in task case
						bool found = false;
						while (task is ITaskFolder)
						{
							task = ((ITaskFolder)task).Task;
							if (_gotoTask.IsAssignableFrom(task.GetType()))
							{ _currentTask = i; found = true; break; }
						}
						if (found)
							break;
					}
					_gotoTask = null;
				}

				task = _tasks[_currentTask];
				task.start(ctx);
			}

			// Captured before process so that a mode change made by the task can be detected.
			AIController.AIMode curMode = ctx.controller.Mode;

			if (task.process(ctx, dt))
			{
				if (ctx.controller.Mode != curMode)
					return true; // mode was changed within task 's start
				_switchTask(ctx, dt);
				if (_currentTask < 0)
					return true;
			}
			return false;
		}
	}
}
