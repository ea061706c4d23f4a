using UnityEngine;
using jalriNor.Unity;

/// <summary>
///     射出第一箭后，提示杀掉其余敌人
/// </summary>
public class GameplayKillOthers : AkTutorial
{
	protected override void onStart()
	{
		base.onStart();
		// The prompt waits a second, so the first arrow lands before it opens, and closes itself
		// three seconds later. Play goes on underneath; no click ends this step.
		SingletonScript<Handler>.Instance.HandleDelay(
			message =>
			{
				showDialog();
			},
			1f);
	}

	private void showDialog()
	{
		SingletonScript<AkTutorialManager>.Instance.Show();
		SingletonScript<AkTutorialManager>.Instance.HideMask();
		SingletonScript<AkTutorialManager>.Instance.ShowDialog(
			"Now kill the [ff0000]other enemies[-]",
			new Vector2(0, 0.32f),
			new Vector2(160, ONE_LINE_LABEL_HEIGHT));

		SingletonScript<Handler>.Instance.HandleDelay(
			message =>
			{
				TutorialEnd();
			},
			3f);
	}

	protected override void onEnd()
	{
		base.onEnd();
		SingletonScript<AkTutorialManager>.Instance.Hide();
	}
}
