/*
 * Warns before starting a stage. Reset takes the StageConfig to launch. Start hands it to
 * ak_StageMapState.StageStart, and upgrade opens the weapon upgrade screen instead.
 */
using UnityEngine;
using jalriNor.Cs;
using jalriNor.Unity;
using jalriNor.Excel;
using jalriNor.Unity.Assets;
using jalriNor.Cs.Events;


public class ak_WarningDialog : ak_NGUIDialogState {
	
	// 弹出框对应的关卡配置
	private StageConfig currConfig;

	public override void Init() {
		AddHolder(new ak_NGUIPrefabHolder("WarningPanel"));
		AddHolder(new ak_NGUIPrefabHolder("MaskPanel"));
		
		// The mask panel is placed one depth below the warning panel, so it draws underneath the
		// dialog.
		GetHolderByName("MaskPanel").go.GetComponent<UIPanel>().depth = (GetHolderByName("WarningPanel").go.GetComponent<UIPanel>().depth - 1);
	}
	
	public override void OnClick(GameObject go, object obj) {
		switch (go.name) {
		case "level3_cancel":
                DoodleLegion.Instance.UILast();
				break;
		case "level3_start":
			// 开始游戏
			if (ak_StageMapState.StageStart(currConfig)) {
				DoodlePlatform.HideFeatureview ();
			}
			break;
		case "level3_upgrade":
            // The dialog is closed first so the upgrade state opens on top of the screen below it.
            DoodleLegion.Instance.UILast();
			DoodlePlatform.HideFeatureview();
            DoodleLegion.Instance.UINext<ak_WeaponUpgradeState>(); 
			SoundManager.Instance.PlayEffect("system_button", false);
			break;
		case "level3_close":
            DoodleLegion.Instance.UILast();
			break;
		}
	}
	
	public override void Reset(params object[] messages) {
		base.Reset(messages);
		currConfig = (StageConfig)messages[0];
	}
}
