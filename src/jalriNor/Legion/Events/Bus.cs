using System;
using System.Collections.Generic;

namespace jalriNor.Legion.Events
{
	/// <summary>
	/// Listener lists keyed by event type. A listener is held once however often it registers;
	/// Post calls the listeners in registration order over a copy of the list, so a listener may
	/// register or unregister during the call.
	/// </summary>
	public class Bus : IBus
	{
		private Dictionary<Type, List<Delegate>> listeners = new Dictionary<Type, List<Delegate>>();

		public void Register<T>(Action<T> eventListener)
		{
			List<Delegate> list;
			if (!listeners.TryGetValue(typeof(T), out list))
			{
				list = new List<Delegate>();
				listeners.Add(typeof(T), list);
			}
			if (!list.Contains(eventListener))
			{
				list.Add(eventListener);
			}
		}

		public void Unregister<T>(Action<T> eventListener)
		{
			List<Delegate> list;
			if (listeners.TryGetValue(typeof(T), out list))
			{
				list.Remove(eventListener);
			}
		}

		public void Post<T>(T theEvent)
		{
			List<Delegate> list;
			if (!listeners.TryGetValue(typeof(T), out list))
			{
				return;
			}
			Delegate[] current = list.ToArray();
			for (int i = 0; i < current.Length; i++)
			{
				((Action<T>)current[i])(theEvent);
			}
		}

		public void Clear<T>()
		{
			listeners.Remove(typeof(T));
		}

		public void ClearAll()
		{
			listeners.Clear();
		}
	}
}
