using UnityEngine;
using jalriNor.Unity;

/// <summary>
///     关卡中提示选择爆炸箭
/// </summary>
public class GameplayExplo : AkTutorial
{
	/// <summary>
	/// The explosive arrow must be one of the carried special arrows, since its button is what
	/// this step points at.
	/// </summary>
	public override bool Condition()
	{
		return getButtonName() != null;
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
		// Play stays paused until the copied arrow button is tapped. The tap handler below resumes
		// it.
		SingletonScript<ak_InGameManager>.Instance.OnPause(true);
		SingletonScript<AkTutorialManager>.Instance.Show();

		GameObject arrowButton = GetState<ak_PlayingState>().GetHolderByName("PlayingPanel").GetGameObject(getButtonName());
		copy(arrowButton);
		SingletonScript<AkTutorialManager>.Instance.ShowGuideArrow(arrowButton, ArrowDirection.TopLeft);

		SingletonScript<AkTutorialManager>.Instance.ShowDialog(
			"[ff0000]Tap[-] to pick the explosive arrow",
			new Vector2(0, 0.32f),
			new Vector2(180, ONE_LINE_LABEL_HEIGHT));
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
			// Play resumes and the playing state switches to the explosive arrow before the step
			// ends, so GameplayExploShoot starts with that arrow on the bow.
			case "gaming_di2":
				SingletonScript<ak_InGameManager>.Instance.OnPause(false);
				GetState<ak_PlayingState>().OnClick(go, obj);
				TutorialEnd();
				break;
		}
	}

	/// <summary>
	/// The step chains to GameplayExploShoot.
	/// </summary>
	public override ITutorial NextTutorial
	{
		get { return SingletonScript<AkTutorialManager>.Instance.GetOrNew<GameplayExploShoot>(); }
		set { nextTutorial = value; }
	}

	/// <summary>
	/// The special arrow buttons follow the carried arrow list: the first carried arrow is on
	/// gaming_specialArrow_icon, the second on gaming_specialArrow_icon2. Null when the explosive
	/// arrow is not carried.
	/// </summary>
	private string getButtonName()
	{
		int index = SingletonScript<ak_InGameManager>.Instance.CurrentArrowList.IndexOf((int)ArrowType.ExplosiveShot);
		switch (index)
		{
			case 0:
				return "gaming_specialArrow_icon";
			case 1:
				return "gaming_specialArrow_icon2";
			default:
				return null;
		}
	}
}
