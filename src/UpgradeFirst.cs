/*
 * Opens the upgrade guide from the main menu when neither P_weapon_05 nor P_weapon_01 is above
 * level 1. It points at the upgrade button and waits for a tap from main_blue. On that tap it
 * leaves the daily screen if that screen is current, ends the step and passes the tap to the menu
 * state.
 */
using UnityEngine;
using jalriNor.Cs;
using jalriNor.Unity;

/// <summary>
/// 主菜单→武器升级
/// </summary>
public class UpgradeFirst : AkTutorial
{
	public override bool Condition()
	{
		// If either weapon is above level 1, the step is skipped.
		if (ak_GameData.Instance.GetWeaponInfo("P_weapon_05").level > 1) return false;
		if (ak_GameData.Instance.GetWeaponInfo("P_weapon_01").level > 1) return false;
		return true;
	}
	
	protected override void onStart()
	{
		base.onStart();
		
		SingletonScript<AkTutorialManager>.Instance.Show();

		GameObject upgradeButton = GetState<ak_MenuState>().GetHolderByName("MenuPanel").GetGameObject("main_button/main_upgrade");
		copy(upgradeButton);
		SingletonScript<AkTutorialManager>.Instance.ShowGuideArrow(upgradeButton, ArrowDirection.TopLeft);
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
			case "main_blue":
				if (Singleton<DoodleLegion>.Instance.UICurrent() is ak_DailyState)
				{
					Singleton<DoodleLegion>.Instance.UILast();
				}
				TutorialEnd();
				GetState<ak_MenuState>().OnClick(go, obj);
				break;
		}
	}
}
