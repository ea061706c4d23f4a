/*
 * Sits between the bow and arrow upgrades. While P_weapon_01 is still at most level 1, it points
 * at the arrow tab and waits for a tap on upgrade_bow_blue_bg. The upgrade state handles that tap
 * before the step ends, and UpgradeArrowUp follows.
 */
using UnityEngine;
using jalriNor.Unity;

/// <summary>
/// 武器升级→Arrow切换
/// </summary>
public class UpgradeSwitch : AkTutorial
{
	public override bool Condition()
	{
		if (ak_GameData.Instance.GetWeaponInfo("P_weapon_01").level > 1) return false;
		return true;
	}
	
	protected override void onStart()
	{
		base.onStart();
		
		SingletonScript<AkTutorialManager>.Instance.Show();

		ak_NGUIPrefabHolder upgradeHolder = GetState<ak_WeaponUpgradeState>().GetHolderByName("WeaponPanel");
		GameObject arrowTabButton = upgradeHolder.GetGameObject("upgrade_tabs/upgrade_arrow");
		copy(arrowTabButton);

		SingletonScript<AkTutorialManager>.Instance.ShowGuideArrow(arrowTabButton, ArrowDirection.BottomRight);
		SingletonScript<AkTutorialManager>.Instance.ShowDialog(
			"[ff0000]Tap[-] to view arrow",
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
			case "upgrade_bow_blue_bg":
				// The click is forwarded before TutorialEnd runs, so the tab change is handled
				// first.
				GetState<ak_WeaponUpgradeState>().OnClick(go, obj);
				TutorialEnd();
				break;
		}
	}
	
	public override ITutorial NextTutorial
	{
		get { return SingletonScript<AkTutorialManager>.Instance.GetOrNew<UpgradeArrowUp>(); }
		set { nextTutorial = value; }
	}
}
