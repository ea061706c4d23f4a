// Stand-in for the engine's coroutine types: Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	/// <summary>Resumes once this much scaled time has passed (never in the same frame).</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	/// <summary>Resumes at the end of the current frame, after LateUpdate.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>A level load in progress (Application.LoadLevelAsync); yielding it waits until it is done.</summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	/// <summary>A running coroutine; yielding it waits until it has finished.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal string m_Method;
		internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		// what it waits for
		internal int m_Frame;
		internal float m_Until;
		internal bool m_EndOfFrame;
		internal object m_Wait;

		internal Coroutine()
		{
		}

		// Advances until the routine yields something to wait for, or ends.
		internal void Step()
		{
			while (!m_Done)
			{
				if (m_Stack.Count == 0)
				{
					m_Done = true;
					return;
				}
				IEnumerator top = m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					EngineHost.LogException(e);
					m_Done = true;
					return;
				}
				if (m_Done)
					return;
				if (!more)
				{
					m_Stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					m_Stack.Push((IEnumerator)y);
					continue;
				}
				m_Frame = EngineHost.s_FrameCount;
				m_EndOfFrame = y is WaitForEndOfFrame;
				m_Until = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).m_Seconds : 0f;
				m_Wait = y is Coroutine || y is AsyncOperation ? y : null;
				return;
			}
		}

		internal bool Ready(bool endOfFrame)
		{
			if (endOfFrame || m_EndOfFrame)
				return endOfFrame && m_EndOfFrame;
			if (EngineHost.s_FrameCount <= m_Frame)
				return false;
			if (m_Wait is Coroutine)
				return ((Coroutine)m_Wait).m_Done;
			if (m_Wait is AsyncOperation)
				return ((AsyncOperation)m_Wait).isDone;
			return Time.time >= m_Until;
		}
	}
}
