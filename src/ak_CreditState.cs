/*
 * Shows the credits panel as a dialog; clicking option2_close returns to the previous UI state,
 * and every click plays the button sound.
 */
using UnityEngine;

public class ak_CreditState : ak_NGUIDialogState
{
	public ak_CreditState()
		: base()
	{
	}

	public override void Init()
	{
		AddHolder(new ak_NGUIPrefabHolder("CreditsPanel"));
	}

	public override void OnClick(GameObject go, object obj)
	{
		base.OnClick(go, obj);
		switch (go.name)
		{
			case "option2_close":
				DoodleLegion.Instance.UILast();
				break;
		}
        SoundManager.Instance.PlayEffect("system_button");
	}

	public override void Reset(params object[] messages)
	{
		base.Reset(messages);
	}
}
