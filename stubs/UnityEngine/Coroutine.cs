// Stand-in for UnityEngine's coroutines and yield instructions: run by StandInEngine's frame step.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
	}

	/// <summary>A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what it waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		private enum Wait { None, NextFrame, Seconds, EndOfFrame, Other, Condition }

		internal static readonly List<Coroutine> s_All = new List<Coroutine>();

		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		internal readonly string m_MethodName;
		private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		private readonly List<Coroutine> m_Waiters = new List<Coroutine>();
		private Wait m_Wait;
		private int m_WaitFrame;
		private float m_WaitUntil;
		private Coroutine m_WaitOther;
		private Func<bool> m_Condition;
		internal bool m_Done;

		private Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Root = routine;
			m_MethodName = methodName;
			m_Stack.Push(routine);
		}

		// The first step runs at once, inside StartCoroutine, as in Unity.
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (!owner.gameObject.activeInHierarchy || owner.gameObject.m_IsAsset)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			s_All.Add(c);
			c.Advance();
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_All.ToArray())
				if (c.m_Owner == (object)owner && !c.m_Done && match(c))
					c.Finish();
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			if (!ReferenceEquals(owner, null))
				Stop(owner, c => true);
		}

		// Resumes the coroutines whose wait is over: the Update phase, or the end-of-frame phase.
		internal static void RunPhase(bool endOfFrame)
		{
			foreach (Coroutine c in s_All.ToArray())
			{
				if (c.m_Done)
					continue;
				if (ReferenceEquals(c.m_Owner, null) || c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.activeInHierarchy)
				{
					c.Finish();
					continue;
				}
				bool ready;
				switch (c.m_Wait)
				{
					case Wait.EndOfFrame: ready = endOfFrame; break;
					case Wait.NextFrame: ready = !endOfFrame && Time.frameCount > c.m_WaitFrame; break;
					case Wait.Seconds: ready = !endOfFrame && Time.time >= c.m_WaitUntil; break;
					case Wait.Condition: ready = !endOfFrame && c.m_Condition(); break;
					default: ready = false; break;
				}
				if (ready)
					c.Advance();
			}
			s_All.RemoveAll(c => c.m_Done);
		}

		private void Advance()
		{
			m_Wait = Wait.None;
			while (!m_Done)
			{
				IEnumerator top = m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					StandInEngine.Report(e);
					Finish();
					return;
				}
				if (m_Done)
					return;
				if (!moved)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0)
					{
						Finish();
						return;
					}
					continue;
				}
				if (SetWait(top.Current))
					return;
			}
		}

		// False when the yielded value lets the coroutine go on at once.
		private bool SetWait(object y)
		{
			Coroutine other = y as Coroutine;
			if (other != null)
			{
				if (other.m_Done)
					return false;
				m_Wait = Wait.Other;
				m_WaitOther = other;
				other.m_Waiters.Add(this);
				return true;
			}
			IEnumerator nested = y as IEnumerator;
			if (nested != null)
			{
				m_Stack.Push(nested);
				return false;
			}
			WaitForSeconds seconds = y as WaitForSeconds;
			if (seconds != null)
			{
				m_Wait = Wait.Seconds;
				m_WaitUntil = Time.time + seconds.m_Seconds;
				return true;
			}
			if (y is WaitForEndOfFrame)
			{
				m_Wait = Wait.EndOfFrame;
				return true;
			}
			WWW www = y as WWW;
			if (www != null)
			{
				m_Wait = Wait.Condition;
				m_Condition = () => www.isDone;
				return true;
			}
			AsyncOperation op = y as AsyncOperation;
			if (op != null)
			{
				m_Wait = Wait.Condition;
				m_Condition = () => op.isDone;
				return true;
			}
			// null, a number or anything else: the next frame. What runs between two frames (a touch, a typed line, a
			// test's call) belongs to the frame after, as Unity delivers input in that frame's Update: it goes on a frame later.
			m_Wait = Wait.NextFrame;
			m_WaitFrame = StandInEngine.s_InFrame ? Time.frameCount : Time.frameCount + 1;
			return true;
		}

		private void Finish()
		{
			if (m_Done)
				return;
			m_Done = true;
			m_Wait = Wait.None;
			foreach (Coroutine w in m_Waiters.ToArray())
			{
				if (!w.m_Done && w.m_Wait == Wait.Other && w.m_WaitOther == this)
				{
					w.m_WaitOther = null;
					w.Advance();
				}
			}
			m_Waiters.Clear();
		}
	}
}
