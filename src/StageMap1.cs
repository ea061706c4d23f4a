/*
 * First step of the stage map guide, shown only while stage1 is not cleared. It copies the first
 * level button, sets up the copy as stage 1 through the stage map state and points an arrow at it.
 * A tap on level_bg ends the step and leads to StageMap2. onEnd leaves the overlay up, and
 * StageMap2 shows it again.
 */
using UnityEngine;
using jalriNor.Unity;

/// <summary>
/// 关卡→Mission地图
/// </summary>
public class StageMap1 : AkTutorial
{
	public override bool Condition()
	{
		if (ak_GameData.Instance.GetStageConfig("stage1").StageCleared()) return false;
		return true;
	}

	protected override void onStart()
	{
		base.onStart();

		SingletonScript<AkTutorialManager>.Instance.Show();

		ak_NGUIPrefabHolder stageMapHolder = GetState<ak_StageMapState>().GetHolderByName("StageMapPanel");
		GameObject firstLevelButton = stageMapHolder.GetGameObject("level_level/level_container/level_button1");
		GameObject copyFirstLevelButton = copy(firstLevelButton);
		// initStageButton gets the copy, stage1's config and index 1, so the copy is filled in the
		// same way as the real first button.
		GetState<ak_StageMapState>().initStageButton(copyFirstLevelButton, ak_GameData.Instance.GetStageConfig("stage1"), 1, true);

		SingletonScript<AkTutorialManager>.Instance.ShowGuideArrow(firstLevelButton, ArrowDirection.BottomRight);
		SingletonScript<AkTutorialManager>.Instance.ShowDialog(
			"[ff0000]Tap[-] to select a Mission",
			new Vector2(0, 0.32f),
			new Vector2(120, ONE_LINE_LABEL_HEIGHT));
	}

	protected override void onEnd()
	{
		base.onEnd();
	}

	public override void OnClick(GameObject go, object obj)
	{
		switch (go.name)
		{
			case "level_bg":
				// The tap is not forwarded, so the stage map state does not handle it here.
				TutorialEnd();
				break;
		}
	}
	
	public override ITutorial NextTutorial
	{
		get { return SingletonScript<AkTutorialManager>.Instance.GetOrNew<StageMap2>(); }
		set { nextTutorial = value; }
	}
}
