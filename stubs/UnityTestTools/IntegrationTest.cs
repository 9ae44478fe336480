// Stand-in for Unity Test Tools: IntegrationTest (Pass, Fail and Assert record the result per test object; the attributes are plain).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IntegrationTest
{
	// One entry per call, in order (calls come from worker threads too); testObject is null when the call names none (the running test).
	public static readonly List<(GameObject testObject, bool passed, string reason)> Results = new List<(GameObject, bool, string)>();

	public static void Pass() { Pass(null); }
	public static void Pass(GameObject go) { lock (Results) Results.Add((go, true, null)); }
	public static void Fail() { Fail(null); }
	public static void Fail(string reason) { lock (Results) Results.Add((null, false, reason)); }
	public static void Assert(bool condition) { if (!condition) Fail("Assertion failed"); }

	[AttributeUsage(AttributeTargets.Class)]
	public class TimeoutAttribute : Attribute
	{
		public readonly float timeout;
		public TimeoutAttribute(float seconds) { timeout = seconds; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class DynamicTestAttribute : Attribute
	{
		public readonly string sceneName;
		public DynamicTestAttribute(string sceneName) { this.sceneName = sceneName; }
	}
}
