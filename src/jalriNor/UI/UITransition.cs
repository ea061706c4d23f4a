namespace jalriNor.UI
{
	/// <summary>
	/// The four moves of a state on the stack: pushed over (PushOut) or pushed on (PushIn) by Next,
	/// left (PopOut) or returned to (PopIn) by Last.
	/// </summary>
	public enum UITransition
	{
		PushIn,
		PushOut,
		PopIn,
		PopOut
	}
}
