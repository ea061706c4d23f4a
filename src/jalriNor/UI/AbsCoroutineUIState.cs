/*
 * Subclasses supply Prepare and the four transition coroutines; AbsUIManager calls Prepare before
 * an In transition, then Transit, and starts its next queued transition only after done.
 */
using System;
using System.Collections;
using UnityEngine;
using jalriNor.Unity;

namespace jalriNor.UI
{
	/// <summary>
	/// A state whose transitions are coroutines. States are not MonoBehaviours, so each transition
	/// runs on the Handler; done is called when the coroutine has run to its end.
	/// </summary>
	public abstract class AbsCoroutineUIState : IUIState
	{
		private IUIState lastState;

		public virtual string Key()
		{
			// Uses the runtime subclass's name, not this base class's, unless a subclass overrides
			// Key.
			return GetType().Name;
		}

		public virtual IUIState LastState
		{
			get
			{
				return lastState;
			}
			set
			{
				lastState = value;
			}
		}

		public abstract void Prepare();

		public abstract IEnumerator PushIn(IUIState state, params object[] messages);

		public abstract IEnumerator PushOut(IUIState state, params object[] messages);

		public abstract IEnumerator PopIn(IUIState state, params object[] messages);

		public abstract IEnumerator PopOut(IUIState state, params object[] messages);

		public void Transit(UITransition transition, IUIState other, Action done, params object[] messages)
		{
			IEnumerator routine = null;
			switch (transition)
			{
				case UITransition.PushIn:
					routine = PushIn(other, messages);
					break;
				case UITransition.PushOut:
					routine = PushOut(other, messages);
					break;
				case UITransition.PopIn:
					routine = PopIn(other, messages);
					break;
				case UITransition.PopOut:
					routine = PopOut(other, messages);
					break;
			}
			// StartCoroutine runs run at once up to its first yield, so a routine that never
			// yields calls done before Transit returns.
			SingletonScript<Handler>.Instance.StartCoroutine(run(routine, done));
		}

		private IEnumerator run(IEnumerator routine, Action done)
		{
			// Each yielded value, such as a WaitForSeconds, is passed on unchanged so Unity still
			// honours it.
			while (routine.MoveNext())
			{
				yield return routine.Current;
			}
			if (done != null)
			{
				done();
			}
		}
	}
}
