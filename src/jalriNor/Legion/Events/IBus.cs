using System;

namespace jalriNor.Legion.Events
{
	/// <summary>
	/// Typed publish/subscribe: Post delivers to the listeners registered for exactly T.
	/// </summary>
	public interface IBus
	{
		void Register<T>(Action<T> eventListener);

		void Unregister<T>(Action<T> eventListener);

		void Post<T>(T theEvent);

		void Clear<T>();

		void ClearAll();
	}
}
