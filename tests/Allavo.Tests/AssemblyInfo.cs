using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The engine stand-in is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game's worker threads run in real time: a frame waits while a ThreadManager task waits to start or runs.
static class WorkerThreads
{
	static readonly FieldInfo Active = typeof(ThreadManager).GetField("_activeList", BindingFlags.NonPublic | BindingFlags.Static);

	[ModuleInitializer]
	internal static void Wait() { FrameStepper.Working = () => ThreadManager.TaskWaitNum > 0 || ((List<ThreadTask>)Active.GetValue(null)).Exists(t => !t.IsThreadEnd()); }
}
