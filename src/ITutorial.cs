/// <summary>
/// One step of the new-player tutorial. A step that is already done or not wanted passes
/// straight on to its next step.
/// </summary>
public interface ITutorial
{
	void TutorialStart();
}
