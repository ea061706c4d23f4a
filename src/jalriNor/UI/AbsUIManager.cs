using System;
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Unity;

namespace jalriNor.UI
{
	/// <summary>
	/// The UI state stack. States are kept by key; Next pushes one (the state below is pushed out,
	/// unless the new one is parallel and shown over it), Last goes back to the current state's
	/// LastState. The current state changes at once; the transitions run one after another.
	/// While IsLocked, Next and Last are refused.
	/// </summary>
	public abstract class AbsUIManager<T> : SingletonScript<T> where T : AbsUIManager<T>
	{
		protected Dictionary<string, IUIState> uiStates = new Dictionary<string, IUIState>();

		public bool IsLocked { get; set; }

		private readonly List<IUIState> stack = new List<IUIState>();
		// States pushed in parallel, mapped to the state they were shown over.
		private readonly Dictionary<IUIState, IUIState> parallelOver = new Dictionary<IUIState, IUIState>();
		private readonly Queue<Action<Action>> steps = new Queue<Action<Action>>();
		private bool running;

		public override void Awake()
		{
			base.Awake();
			// The manager and its states outlive scene loads; the loading screen shows across them.
			DontDestroyOnLoad(gameObject);
			Init();
		}

		public virtual void Init()
		{
		}

		public virtual void Update()
		{
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				Last();
			}
		}

		/// <summary>
		/// The state on top of the stack, or null before the first Next.
		/// </summary>
		public IUIState Current
		{
			get
			{
				prune();
				return stack.Count > 0 ? stack[stack.Count - 1] : null;
			}
		}

		public virtual IUIState GetState(string key)
		{
			IUIState state;
			if (uiStates.TryGetValue(key, out state))
			{
				return state;
			}
			return null;
		}

		public virtual void Next(string key, params object[] messages)
		{
			Next(key, null, null, null, null, false, messages);
		}

		/// <summary>
		/// Pushes the state named key. The four actions run before and after the pushed-out state's
		/// transition and before and after the pushed-in state's one. A parallel state is shown over
		/// the current one, which is not pushed out (and is not popped in when it is left).
		/// </summary>
		public virtual void Next(string key, Action beforeOut, Action afterOut, Action beforeIn, Action afterIn, bool isParallel, params object[] messages)
		{
			if (IsLocked)
			{
				return;
			}
			IUIState next = GetState(key);
			IUIState current = Current;

			if (current != next)
			{
				next.LastState = current;
			}
			stack.Remove(next);
			stack.Add(next);
			parallelOver.Remove(next);
			if (isParallel && current != null && current != next)
			{
				parallelOver[next] = current;
			}

			if (current != null && !isParallel)
			{
				enqueue(current, UITransition.PushOut, next, beforeOut, afterOut, messages);
			}
			else
			{
				enqueueAction(beforeOut);
				enqueueAction(afterOut);
			}
			enqueue(next, UITransition.PushIn, current, beforeIn, afterIn, messages);
		}

		/// <summary>
		/// Goes back from the current state to its LastState; a state whose LastState is null has no
		/// way back and stays.
		/// </summary>
		public virtual void Last(params object[] messages)
		{
			if (IsLocked)
			{
				return;
			}
			IUIState current = Current;
			if (current == null)
			{
				return;
			}
			IUIState target = current.LastState;
			if (target == null || target == current)
			{
				return;
			}

			IUIState shownUnder;
			bool wasParallel = parallelOver.TryGetValue(current, out shownUnder) && shownUnder == target;

			int index = stack.IndexOf(target);
			if (index >= 0)
			{
				// Back to a state below: everything above it is popped.
				for (int i = stack.Count - 1; i > index; i--)
				{
					parallelOver.Remove(stack[i]);
					stack.RemoveAt(i);
				}
			}
			else
			{
				// Back to a state that is not on the stack (a screen's LastState may name any state):
				// the current one is popped and the target takes its place.
				stack.Remove(current);
				parallelOver.Remove(current);
				stack.Add(target);
			}

			enqueue(current, UITransition.PopOut, target, null, null, messages);
			if (!wasParallel)
			{
				enqueue(target, UITransition.PopIn, current, null, null, messages);
			}
		}

		// States removed from uiStates (destroyed) leave the stack.
		private void prune()
		{
			for (int i = stack.Count - 1; i >= 0; i--)
			{
				if (!isKept(stack[i]))
				{
					parallelOver.Remove(stack[i]);
					stack.RemoveAt(i);
				}
			}
		}

		private bool isKept(IUIState state)
		{
			foreach (var kept in uiStates.Values)
			{
				if (kept == state)
				{
					return true;
				}
			}
			return false;
		}

		private void enqueue(IUIState state, UITransition transition, IUIState other, Action before, Action after, object[] messages)
		{
			steps.Enqueue(done =>
			{
				if (before != null)
				{
					before();
				}
				if (!isKept(state))
				{
					if (after != null)
					{
						after();
					}
					done();
					return;
				}
				if (transition == UITransition.PushIn || transition == UITransition.PopIn)
				{
					state.Prepare();
				}
				state.Transit(transition, other, () =>
				{
					if (after != null)
					{
						after();
					}
					done();
				}, messages);
			});
			runSteps();
		}

		private void enqueueAction(Action action)
		{
			if (action == null)
			{
				return;
			}
			steps.Enqueue(done =>
			{
				action();
				done();
			});
			runSteps();
		}

		// Runs queued transitions in order; a transition that ends later resumes the queue from its
		// done callback.
		private void runSteps()
		{
			if (running)
			{
				return;
			}
			running = true;
			while (steps.Count > 0)
			{
				var step = steps.Dequeue();
				bool finished = false;
				bool waiting = false;
				step(() =>
				{
					finished = true;
					if (waiting)
					{
						running = false;
						runSteps();
					}
				});
				if (!finished)
				{
					waiting = true;
					return;
				}
			}
			running = false;
		}
	}
}
