/*
 * Shows a yes/no confirmation for a weapon upgrade. Reset reads messages[0] as an UpgradeType and
 * shows only the arrow or the bow info branch. The answer goes back through UILast.
 */
using UnityEngine;
using jalriNor.Cs;
using jalriNor.Excel;

/// <summary>
/// 武器升级确认
/// messages[0]: 升级项目
/// messages[1]: 升级至
/// </summary>
public class ak_UpgradeConfirmState : ak_NGUIDialogState {
	
	public override void Init() {
		AddHolder(new ak_NGUIPrefabHolder("UpgradeConfirmPanel"));
	}

	public override void OnClick(GameObject go, object obj) {
		switch (go.name) {
            case "yes":
                // The boolean goes to UILast, so the state that opened this dialog gets the yes or
                // no answer.
                DoodleLegion.Instance.UILast(true);
				break;
            case "no":
                DoodleLegion.Instance.UILast(false);
				break;
		}
		
	}
	
	public override void Reset(params object[] messages) {
		base.Reset(messages);
        Transform arrow = GetHolderByName("UpgradeConfirmPanel").GetComponent<Transform>("arrow_upgrade_info");
        Transform bow = GetHolderByName("UpgradeConfirmPanel").GetComponent<Transform>("bow_upgrade_info");
		// Both branches are hidden first, so an UpgradeType other than Arrow or Bow shows neither.
		arrow.gameObject.SetActiveRecursively(false);
		bow.gameObject.SetActiveRecursively(false);
        UpgradeType currUpgradeType = (UpgradeType)((int)messages[0]);
        int level = (int)messages[1];
        switch (currUpgradeType) {
		   case UpgradeType.Arrow:
                    arrow.gameObject.SetActiveRecursively(true);
				   break;
               case UpgradeType.Bow:
                    bow.gameObject.SetActiveRecursively(true);
				   break;
        }
	}
}
