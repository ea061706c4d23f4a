using UnityEngine;
using jalriNor.Unity;

/// <summary>
///     拖动屏幕，转动视角
/// </summary>
public class GameplayDrag : AkTutorial
{
	/// <summary>
	/// Seconds the player may keep looking around after the first drag before the step ends.
	/// </summary>
	public const float AFTER_DRAG_TIME = 1f;

	private bool dragged;

	protected override void onStart()
	{
		base.onStart();

		dragged = false;

		// The wave holds in Waiting, where only this step lets the camera turn (CanDragCamera), so
		// nothing shoots at the player while the hint is up. GameplayShoot takes it from here.
		SingletonScript<ak_InGameManager>.Instance.WaitingForPlay();
		SingletonScript<ak_SimpleConctrol>.Instance.Dragged = false;

		SingletonScript<AkTutorialManager>.Instance.Show();
		// No mask, so the drag reaches the scene.
		SingletonScript<AkTutorialManager>.Instance.HideMask();
		SingletonScript<AkTutorialManager>.Instance.ShowDialog(
			"[ff0000]Drag[-] to look around",
			new Vector2(0, 0.32f),
			new Vector2(140, ONE_LINE_LABEL_HEIGHT));

		SingletonScript<Handler>.Instance.AddUpdateAction(update);
	}

	protected override void onEnd()
	{
		base.onEnd();
		SingletonScript<Handler>.Instance.RemoveUpdateAction(update);
		SingletonScript<AkTutorialManager>.Instance.Hide();

		// Play resumes with the last shooting step. If that step is already done it will not
		// run, so play resumes here instead.
		if (dragged && SingletonScript<AkTutorialManager>.Instance.GetOrNew<GameplayShoot>().Done)
		{
			SingletonScript<ak_InGameManager>.Instance.SetPlaying();
		}
	}

	private void update()
	{
		if (dragged) return;
		if (!SingletonScript<ak_SimpleConctrol>.Instance.Dragged) return;

		dragged = true;
		SingletonScript<Handler>.Instance.HandleDelay(
			message =>
			{
				TutorialEnd();
			},
			AFTER_DRAG_TIME);
	}

	/// <summary>
	/// The next step is always GameplayShoot.
	/// </summary>
	public override ITutorial NextTutorial
	{
		get { return SingletonScript<AkTutorialManager>.Instance.GetOrNew<GameplayShoot>(); }
		set { nextTutorial = value; }
	}
}
