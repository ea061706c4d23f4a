/*
 * Guides the arrow upgrade while P_weapon_01 is still level 1 or below. It highlights the upgrade
 * button on the weapon panel and waits for a tap on upgrade_start_green. That tap ends the step,
 * and the upgrade state then performs the upgrade.
 */
using UnityEngine;
using jalriNor.Unity;

/// <summary>
/// 武器升级→Arrow切换→upgrade
/// </summary>
public class UpgradeArrowUp : AkTutorial
{
	public override bool Condition()
	{
		// Once the weapon is above level 1, this step is skipped.
		if (ak_GameData.Instance.GetWeaponInfo("P_weapon_01").level > 1) return false;
		return true;
	}
	
	protected override void onStart()
	{
		base.onStart();
		
		SingletonScript<AkTutorialManager>.Instance.Show();

		ak_NGUIPrefabHolder upgradeHolder = GetState<ak_WeaponUpgradeState>().GetHolderByName("WeaponPanel");
		GameObject arrowUpgradeButton = upgradeHolder.GetGameObject("upgrade_right/upgrade_upgrade");
		copy(arrowUpgradeButton);

		SingletonScript<AkTutorialManager>.Instance.ShowGuideArrow(arrowUpgradeButton, ArrowDirection.TopLeft);
		SingletonScript<AkTutorialManager>.Instance.ShowDialog(
			"Tap to [ff0000]UPGRADE[-] the arrow",
			new Vector2(0, 0.32f),
			new Vector2(140, ONE_LINE_LABEL_HEIGHT));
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
			case "upgrade_start_green":
				TutorialEnd();
				GetState<ak_WeaponUpgradeState>().OnClick(go, obj);
				break;
		}
	}
}
