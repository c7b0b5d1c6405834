/*
 * Carries the world, acting actor and controller handed to every task call.
 */
using UnityEngine;

namespace AI
{
	class TaskContext
	{
		public IAIWorld		world;
		public IAIActor		owner;
		public AIController	controller;
	}
}
