using UnityEngine;
using jalriNor.Unity;

/// <summary>
///     选好爆炸箭后，提示射击
/// </summary>
public class GameplayExploShoot : AkTutorial
{
	private int shootCountAtStart;

	/// <summary>
	/// Runs only when the explosive arrow is on the bow, that is after GameplayExplo's tap picked
	/// it.
	/// </summary>
	public override bool Condition()
	{
		return SingletonScript<ak_InGameManager>.Instance.CurrentArrowType == ArrowType.ExplosiveShot;
	}

	protected override void onStart()
	{
		base.onStart();

		shootCountAtStart = SingletonScript<ak_InGameManager>.Instance.GetTotalShootCount();

		// The wave holds in Waiting, where only the shooting steps may shoot (CanShoot), so the
		// enemies wait for this arrow.
		SingletonScript<ak_InGameManager>.Instance.WaitingForPlay();

		SingletonScript<AkTutorialManager>.Instance.Show();
		// No mask, so aiming and the shoot button reach the game.
		SingletonScript<AkTutorialManager>.Instance.HideMask();
		GameObject shootButton = GetState<ak_PlayingState>().GetHolderByName("PlayingPanel").GetGameObject("gaming_act");
		SingletonScript<AkTutorialManager>.Instance.ShowGuideArrow(shootButton, ArrowDirection.TopLeft);
		SingletonScript<AkTutorialManager>.Instance.ShowDialog(
			"[ff0000]Hold[-] to aim, release to fire",
			new Vector2(0, 0.32f),
			new Vector2(170, ONE_LINE_LABEL_HEIGHT));

		// Removed in onEnd, so it stops checking once the step is done.
		SingletonScript<Handler>.Instance.AddUpdateAction(update);
	}

	protected override void onEnd()
	{
		base.onEnd();
		SingletonScript<Handler>.Instance.RemoveUpdateAction(update);
		SingletonScript<AkTutorialManager>.Instance.Hide();
	}

	private void update()
	{
		// The first shot counted after the start resumes play and ends the step.
		if (SingletonScript<ak_InGameManager>.Instance.GetTotalShootCount() > shootCountAtStart)
		{
			SingletonScript<ak_InGameManager>.Instance.SetPlaying();
			TutorialEnd();
		}
	}
}
