/*
 * Gives panel-type UI states a show/hide cycle: PushIn and PopIn activate the holders, pass the
 * messages to Reset and call ShowAds, while PushOut and PopOut deactivate them and call HideAds.
 */
using System.Collections;
using UnityEngine;
using jalriNor.Cs;
using jalriNor.UI;

public class ak_NGUIPanelState:ak_NGUIState{
	protected ak_NGUIPanelState()
	{
	}

	#region IUIState implementation
	public override void Init () 
	{
		
	}

	public override void OnClick(GameObject go, object obj)
	{	
		
	}

	#endregion
	public virtual void ShowAds(){}
	public virtual void HideAds(){}
	#region ak_IState implementation
	
	public override IEnumerator PopIn (IUIState state, params object[] messages)
	{
		// Activation happens only when the other state is null or is itself a panel state; any
		// other state leaves this panel untouched.
		if(state is ak_NGUIPanelState || state == null){
			Active(true);
			Reset(messages);
			ShowAds();
		}
		yield return null;
	}

	public override IEnumerator PopOut (IUIState state, params object[] messages)
	{
		// Mirrors the entry check, so a transition to a non-panel state ends without hiding
		// anything.
		if(!(state is ak_NGUIPanelState) && state != null)
			yield break;
		Active(false);
		HideAds();
		yield return null;
	}

	public override void Prepare ()
	{
		
	}

	public override IEnumerator PushIn (IUIState state, params object[] messages)
	{
		if(state is ak_NGUIPanelState || state == null){
			Active(true);
			Reset(messages);
			ShowAds();
		}
		yield return null;
	}

	public override IEnumerator PushOut (IUIState state, params object[] messages)
	{
		if(!(state is ak_NGUIPanelState) && state != null)
			yield break;
		Active(false);
		HideAds();
		yield return null;
	}

	public override void Reset (params object[] messages)
	{
		
	}
	#endregion
}
