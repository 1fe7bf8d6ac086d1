// Stand-in for Unity's coroutines: Coroutine, YieldInstruction, WaitForSeconds and their scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal object wait;
		internal float resumeAt;
		internal int lastFrame;

		// Runs the routine to its next yield; false once it has ended (or failed).
		internal bool Advance()
		{
			lastFrame = Time.frameCount;
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e)
			{
				Engine.LogException(owner.GetType().Name + "." + (methodName ?? RoutineName()), e);
				more = false;
			}
			if (!more) { done = true; return false; }
			wait = routine.Current;
			if (wait is WaitForSeconds w) resumeAt = Time.time + w.seconds;
			return true;
		}
		string RoutineName()
		{
			string n = routine.GetType().Name;
			int a = n.IndexOf('<'), b = n.IndexOf('>');
			return a >= 0 && b > a ? n.Substring(a + 1, b - a - 1) : n;
		}

		internal bool Ready() => wait switch
		{
			WaitForSeconds _ => Time.time >= resumeAt - 1e-5f,
			WWW w => w.isDone,
			Coroutine c => c.done,
			_ => true
		};
	}

	internal static class Scheduler
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var c = new Coroutine { owner = owner, routine = routine, methodName = name };
			if (routine == null || !owner) { c.done = true; return c; }
			if (c.Advance()) running.Add(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner)
		{
			foreach (var c in running)
				if (c.owner == (object)owner) c.done = true;
			running.RemoveAll(c => c.done);
		}

		// One pass after Update: resumes every routine whose wait is over.
		internal static void Step()
		{
			WaitForWeb();
			foreach (var c in running.ToArray())
			{
				if (c.done) continue;
				if (!c.owner) { c.done = true; continue; }
				if (c.lastFrame == Time.frameCount || !c.Ready()) continue;
				c.Advance();
			}
			running.RemoveAll(c => c.done);
		}

		// A request a routine waits on gets up to 2 s of real time once, so loopback answers arrive in the next frame.
		static void WaitForWeb()
		{
			foreach (var c in running)
				if (c.wait is WWW w && !w.waited) { w.waited = true; w.Wait(2000); }
		}
	}
}
