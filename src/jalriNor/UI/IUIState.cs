using System;

namespace jalriNor.UI
{
	/// <summary>
	/// One screen of the UI state stack. The manager names it by Key(), goes back to LastState, and
	/// runs its transitions through Transit, which calls done once the transition has finished.
	/// </summary>
	public interface IUIState
	{
		string Key();

		IUIState LastState { get; set; }

		void Prepare();

		void Transit(UITransition transition, IUIState other, Action done, params object[] messages);
	}
}
