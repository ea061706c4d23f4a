/*
 * Guides the bow upgrade while P_weapon_05 is at most level 1, then leads on to UpgradeSwitch. A
 * tap on upgrade_start_green lets the upgrade state run the upgrade first. The mask and arrow go
 * away at once, and the step ends 0.7 seconds later.
 */
using UnityEngine;
using jalriNor.Unity;

/// <summary>
/// 武器升级→Bow切换→upgrade
/// </summary>
public class UpgradeBowUp : AkTutorial
{
	public override bool Condition()
	{
		if (ak_GameData.Instance.GetWeaponInfo("P_weapon_05").level > 1) return false;
		return true;
	}
	
	protected override void onStart()
	{
		base.onStart();
		
		SingletonScript<AkTutorialManager>.Instance.Show();

		ak_NGUIPrefabHolder upgradeHolder = GetState<ak_WeaponUpgradeState>().GetHolderByName("WeaponPanel");
		GameObject bowUpgradeButton = upgradeHolder.GetGameObject("upgrade_right/upgrade_upgrade");
		copy(bowUpgradeButton);

		SingletonScript<AkTutorialManager>.Instance.ShowGuideArrow(bowUpgradeButton, ArrowDirection.TopLeft);
		SingletonScript<AkTutorialManager>.Instance.ShowDialog(
			"Tap to [ff0000]UPGRADE[-] the bow",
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
				GetState<ak_WeaponUpgradeState>().OnClick(go, obj);
				// The overlay itself stays up until the delayed TutorialEnd runs onEnd, whose Hide
				// removes it.
				SingletonScript<AkTutorialManager>.Instance.HideMaskStillBlock();
				SingletonScript<AkTutorialManager>.Instance.HideGuideArrow();
				SingletonScript<Handler>.Instance.HandleDelay(
					message =>
					{
						TutorialEnd();
					}, 0.7f);
				break;
		}
	}
	
	public override ITutorial NextTutorial
	{
		// The chain is fixed: the getter always returns the manager's UpgradeSwitch.
		get { return SingletonScript<AkTutorialManager>.Instance.GetOrNew<UpgradeSwitch>(); }
		set { nextTutorial = value; }
	}
}
