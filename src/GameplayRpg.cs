/*
 * Explains the RPG threat in one wave. It runs only on stage RC0_shoot_01 at wave index 2, waits
 * 0.7 seconds, then pauses the game and points at the gaming_ack button with a dialog. The game
 * stays paused until the button's icon is tapped. That tap unpauses the game, ends the step and
 * passes the tap on to the playing state.
 */
using UnityEngine;
using jalriNor.Unity;

/// <summary>
/// 关卡中出现rpg的解释
/// </summary>
public class GameplayRpg : AkTutorial
{
	private bool handled;

	public override bool Condition()
	{
		// Both checks must pass, so any other stage or wave skips this step.
		if (!SingletonScript<ak_StageLoader>.Instance.StageId.Equals("RC0_shoot_01")) return false;
		if (SingletonScript<ak_InGameManager>.Instance.WaveManager.CurrentWaveIndex() != 2) return false;
		return true;
	}

	protected override void onStart()
	{
		base.onStart();
		
		SingletonScript<Handler>.Instance.HandleDelay(
			message =>
			{
				tutorial();
			}, 0.7f, false);
	}

	private void tutorial()
	{
		SingletonScript<ak_InGameManager>.Instance.OnPause(true);
		SingletonScript<AkTutorialManager>.Instance.Show();
		
		GameObject ackButton = GetState<ak_PlayingState>().GetHolderByName("PlayingPanel").GetGameObject("gaming_ack");
		copy(ackButton);
		SingletonScript<AkTutorialManager>.Instance.ShowGuideArrow(ackButton, ArrowDirection.TopLeft);

		SingletonScript<AkTutorialManager>.Instance.ShowDialog(
			"[ff0000]Tap[-] to avoid RPG damage", 
			new Vector2(0, 0.32f), 
			new Vector2(160, ONE_LINE_LABEL_HEIGHT));
	}

	protected override void onEnd()
	{
		base.onEnd();
		SingletonScript<AkTutorialManager>.Instance.Hide();
	}

	public override void OnClick(GameObject go, object obj)
	{
		switch (go.name)
		{
			case "gaming_ack_icon":
				SingletonScript<ak_InGameManager>.Instance.OnPause(false);
				TutorialEnd();
				// Forwarding lets the playing state still carry out the button's own action after
				// the tutorial ends.
				GetState<ak_PlayingState>().OnClick(go, obj);
				break;
		}
	}
}
