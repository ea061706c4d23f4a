/*
 * Second stage map step, shown while stage1 is still not cleared. It highlights the mission
 * panel's start button and waits for a tap on level_yellow. The start label and the energy cost
 * label are cloned and parented under the copied button, so the copy carries the same text. On the
 * tap, the stage map state handles the click first, then the step ends and hides the overlay.
 */
using UnityEngine;
using jalriNor.Unity;

/// <summary>
/// 关卡→Mission点击开始
/// </summary>
public class StageMap2 : AkTutorial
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
		GameObject missionMessageStartButton = stageMapHolder.GetGameObject("level_missionmessage_panel/level_bunnon/level_start");
		GameObject copyMissionMessageStartButton = copy(missionMessageStartButton);
		GameObject missionMessageStartLabel = stageMapHolder.GetGameObject("level_missionmessage_panel/level_bunnon/level_start_label");
		GameObject copyMissionMessageStartLabel = Instantiate(missionMessageStartLabel) as GameObject;
		// Instantiate adds "(Clone)" to the name. Stripping it keeps the clone named like the
		// original, for example level_start_label, for code that matches objects by name.
		copyMissionMessageStartLabel.name = copyMissionMessageStartLabel.name.Replace("(Clone)", string.Empty);
		// Parenting the clone under the copied button makes it move with that button rather than
		// stay loose.
		copyMissionMessageStartLabel.transform.parent = copyMissionMessageStartButton.transform;
		GameObject missionMessageEnergyCostLabel = stageMapHolder.GetGameObject("level_missionmessage_panel/level_bunnon/level_energy_cost");
		GameObject copyMissionMessageEnergyCostLabel = Instantiate(missionMessageEnergyCostLabel) as GameObject;
		copyMissionMessageEnergyCostLabel.name = copyMissionMessageEnergyCostLabel.name.Replace("(Clone)", string.Empty);
		copyMissionMessageEnergyCostLabel.transform.parent = copyMissionMessageStartButton.transform;

		SingletonScript<AkTutorialManager>.Instance.ShowGuideArrow(missionMessageStartButton, ArrowDirection.TopLeft);
		SingletonScript<AkTutorialManager>.Instance.ShowDialog(
			"[ff0000]Tap[-] to start",
			new Vector2(0, 0.32f),
			new Vector2(120, ONE_LINE_LABEL_HEIGHT));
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
			case "level_yellow":
				// Here the click is handled before TutorialEnd, the reverse of steps such as
				// UpgradeArrowUp and MenuFirstPlay, which end first.
				GetState<ak_StageMapState>().OnClick(go, obj);
				TutorialEnd();
				break;
		}
	}
}
