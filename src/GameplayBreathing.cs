using UnityEngine;
using jalriNor.Unity;

/// <summary>
///     关卡中提示使用屏息（慢动作）技能
/// </summary>
public class GameplayBreathing : AkTutorial
{
	/// <summary>
	/// The stage must carry the slow-motion skill, whose button is what this step points at.
	/// </summary>
	public override bool Condition()
	{
		return SingletonScript<ak_InGameManager>.Instance.CurrentSkill.type == SkillType.SlowMotion;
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
		// Play stays paused until the copied skill button is tapped. The tap handler below
		// resumes it.
		SingletonScript<ak_InGameManager>.Instance.OnPause(true);
		SingletonScript<AkTutorialManager>.Instance.Show();

		GameObject skillButton = GetState<ak_PlayingState>().GetHolderByName("PlayingPanel").GetGameObject("gaming_ack");
		copy(skillButton);
		SingletonScript<AkTutorialManager>.Instance.ShowGuideArrow(skillButton, ArrowDirection.TopLeft);

		SingletonScript<AkTutorialManager>.Instance.ShowDialog(
			"[ff0000]Tap[-] to hold your breath and slow down time",
			new Vector2(0, 0.32f),
			new Vector2(220, ONE_LINE_LABEL_HEIGHT));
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
			// The step ends first, then the click goes on to the playing state so the skill is
			// used.
			case "gaming_ack_icon":
				SingletonScript<ak_InGameManager>.Instance.OnPause(false);
				TutorialEnd();
				GetState<ak_PlayingState>().OnClick(go, obj);
				break;
		}
	}
}
