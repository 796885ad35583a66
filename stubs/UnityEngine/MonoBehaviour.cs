// Stand-in for the Unity engine (MonoBehaviour and coroutines): lifecycle state, StartCoroutine, yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live;

		internal override void ResetClone(GameObject owner)
		{
			base.ResetClone(owner);
			awoken = started = live = false;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!gameObject.activeInHierarchy || destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			EngineHost.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopAllCoroutines() => EngineHost.StopCoroutines(this);
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// A running routine; a yielded IEnumerator runs on its stack as a sub-routine.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		Func<bool> waitFor;
		int yieldedFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Ready => Time.frameCount > yieldedFrame && (waitFor == null || waitFor());

		internal void Step()
		{
			while (!done && stack.Count > 0)
			{
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { done = true; EngineHost.Report(ex); return; }
				if (owner == null || !owner.gameObject.activeInHierarchy) done = true;
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator sub) { stack.Push(sub); continue; }
				yieldedFrame = Time.frameCount;
				waitFor = null;
				switch (y)
				{
					case WaitForSeconds w:
						double until = Time.timeAsDouble + w.seconds - 1e-6;
						waitFor = () => Time.timeAsDouble >= until;
						break;
					case Coroutine c: waitFor = () => c.done; break;
					case AsyncOperation op: waitFor = () => op.isDone; break;
					case WWW www: waitFor = () => www.isDone; break;
				}
				return;
			}
			done = true;
		}
	}

	/// Scene loads: progress stops at 0.9 while allowSceneActivation is false, as in Unity.
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		internal Action<AsyncOperation> step;

		internal void Finish()
		{
			progress = 1f;
			isDone = true;
		}
	}
}
