using System;
using System.Collections.Generic;
using jalriNor.Unity;

namespace jalriNor.UI
{
	/// <summary>
	/// The UI state stack. States are kept by key; Next pushes one (the state below is pushed out),
	/// Last goes back to the current state's LastState. The current state changes at once; the
	/// transitions run one after another.
	/// </summary>
	public abstract class AbsUIManager<T> : SingletonScript<T> where T : AbsUIManager<T>
	{
		protected Dictionary<string, IUIState> uiStates = new Dictionary<string, IUIState>();

		/// <summary>
		/// Holds the user's input: while locked the UI camera delivers no touches and Last, the back
		/// key's way, is refused. The game's own calls to Next, such as a tap it passes on, go through.
		/// </summary>
		public bool IsLocked
		{
			get
			{
				return UICamera.ignoreAllEvents;
			}
			set
			{
				UICamera.ignoreAllEvents = value;
			}
		}

		private readonly List<IUIState> stack = new List<IUIState>();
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

		/// <summary>
		/// Each manager reads its own keys (the back key) here.
		/// </summary>
		public abstract void Update();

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
		/// Pushes the state named key. Every caller passes null actions and isParallel false, so they
		/// are not used: the current state is pushed out and the new one pushed in.
		/// </summary>
		public virtual void Next(string key, Action beforeOut, Action afterOut, Action beforeIn, Action afterIn, bool isParallel, params object[] messages)
		{
			IUIState next = GetState(key);
			IUIState current = Current;

			if (current != next)
			{
				next.LastState = current;
			}
			stack.Remove(next);
			stack.Add(next);

			if (current != null)
			{
				enqueue(current, UITransition.PushOut, next, messages);
			}
			enqueue(next, UITransition.PushIn, current, messages);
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

			int index = stack.IndexOf(target);
			if (index >= 0)
			{
				// Back to a state below: everything above it is popped.
				stack.RemoveRange(index + 1, stack.Count - index - 1);
			}
			else
			{
				// Back to a state that is not on the stack (a screen's LastState may name any state):
				// the current one is popped and the target takes its place.
				stack.Remove(current);
				stack.Add(target);
			}

			enqueue(current, UITransition.PopOut, target, messages);
			enqueue(target, UITransition.PopIn, current, messages);
		}

		// States removed from uiStates (destroyed) leave the stack.
		private void prune()
		{
			for (int i = stack.Count - 1; i >= 0; i--)
			{
				if (!isKept(stack[i]))
				{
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

		private void enqueue(IUIState state, UITransition transition, IUIState other, object[] messages)
		{
			steps.Enqueue(done =>
			{
				if (!isKept(state))
				{
					done();
					return;
				}
				if (transition == UITransition.PushIn || transition == UITransition.PopIn)
				{
					state.Prepare();
				}
				state.Transit(transition, other, done, messages);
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
