/*
 * Drives the options dialog. Init builds the option and mask panels and listens to the music,
 * sound, notify and sensitivity keys in GameContext. Any change to those keys calls Reset, which
 * redraws every switch and the slider from the stored values. Clicks flip a setting or navigate
 * away. The feature view that Reset shows is hidden again on PushOut and PopOut, and Destroy must
 * remove the same four listeners.
 */
using UnityEngine;
using System.Collections.Generic;
using jalriNor.UI;
using jalriNor.Unity;
using jalriNor.Cs;
using jalriNor.Excel;

public class ak_OptionState : ak_NGUIDialogState
{
	static Dictionary<string, int> map;
    public ak_OptionState()
        : base()
	{ }
	
	public override void Init()
	{
		AddHolder(new ak_NGUIPrefabHolder("OptionPanel"));
		AddHolder(new ak_NGUIPrefabHolder("MaskPanel"));
		// Putting the mask one depth below the option panel draws it behind the panel.
		GetHolderByName("MaskPanel").go.GetComponent<UIPanel>().depth = GetHolderByName("OptionPanel").go.GetComponent<UIPanel>().depth-1;
		
		Singleton<GameContext>.Instance.RegisterKvListener<bool>("setting_music",OnToggle);
		Singleton<GameContext>.Instance.RegisterKvListener<bool>("setting_sound",OnToggle);
		Singleton<GameContext>.Instance.RegisterKvListener<bool>("setting_notify",OnToggle);
		Singleton<GameContext>.Instance.RegisterKvListener<int>("setting_sensitivity",OnProgress);
		UISlider slider = GetHolderByName("OptionPanel").GetComponent<UISlider>("option_sensitivity/progress");
		
		
		// The 0 to 1 slider value is stored as 0 to 100 and truncated, so 0.375 gives 37.5 and is
		// stored as 37; SetProgress divides by 100 to go back.
		slider.onDragFinished = ()=>{
			Singleton<GameContext>.Instance.setting_sensitivity = (int)((slider.value*10000/100));
		};
	}

	public override void Destroy ()
	{
		base.Destroy ();
		
		// Each call must match the key, value type and handler used in Init, or the listener stays
		// registered.
		Singleton<GameContext>.Instance.UnregisterKvListener<bool>("setting_music",OnToggle);
		Singleton<GameContext>.Instance.UnregisterKvListener<bool>("setting_sound",OnToggle);
		Singleton<GameContext>.Instance.UnregisterKvListener<bool>("setting_notify",OnToggle);
		Singleton<GameContext>.Instance.UnregisterKvListener<int>("setting_sensitivity",OnProgress);
	}
	
	public override void OnClick (GameObject go, object obj)
	{
		switch(go.name){
			case "option_on":
		case "option_off":
			SingletonScript<SoundManager>.Instance.PlayEffect("system_switch", false);
			// The on and off buttons share names across rows, so the parent row's name picks the
			// setting; either button flips the current value rather than setting a fixed one.
			Transform parent = go.transform.parent;
			if(parent.name.Equals("option_music")){
				Singleton<GameContext>.Instance.setting_music = !Singleton<GameContext>.Instance.setting_music;
			}else if(parent.name.Equals("option_notification")){
				Singleton<GameContext>.Instance.setting_notify = !Singleton<GameContext>.Instance.setting_notify;
			}else if(parent.name.Equals("option_sound")){
				Singleton<GameContext>.Instance.setting_sound = !Singleton<GameContext>.Instance.setting_sound;
			}
			break;
		case "option_bluebutton":
			SingletonScript<SoundManager>.Instance.PlayEffect("system_button", false);
			// Moves to the credits state by its type name.
			SingletonScript<ak_NGUIManager>.Instance.Next(typeof(ak_CreditState).Name,false);
			break;
		case "close_btn":
		case "option_close":
			SingletonScript<SoundManager>.Instance.PlayEffect("system_button", false);
			Singleton<DoodleLegion>.Instance.UILast();
			break;
		}
	}
	
	/// <summary>
	/// Both handlers ignore the key and values and redraw the whole panel.
	/// </summary>
	void OnToggle(string key, bool oldValue, bool newValue, params object[] messages){
		Reset();
	}
	
	void OnProgress(string key, int oldValue, int newValue, params object[] messages){
		Reset();
	}
	
	public override System.Collections.IEnumerator PushOut (IUIState state, params object[] messages)
	{
		// Closes the feature view opened by Reset before the base transition runs.
		DoodlePlatform.HideFeatureview();
		return base.PushOut (state, messages);
	}

	public override System.Collections.IEnumerator PopOut (IUIState state, params object[] messages)
	{
		DoodlePlatform.HideFeatureview();
		return base.PopOut (state, messages);
	}
	public override void Reset (params object[] messages)
	{
		base.Reset (messages);
		ak_NGUIPrefabHolder optionHolder = GetHolderByName("OptionPanel");
		SetToggle(optionHolder.go.transform.Find("option_music").gameObject,Singleton<GameContext>.Instance.setting_music);
		SetToggle(optionHolder.go.transform.Find("option_notification").gameObject,Singleton<GameContext>.Instance.setting_notify);
		SetToggle(optionHolder.go.transform.Find("option_sound").gameObject,Singleton<GameContext>.Instance.setting_sound);
		SetProgress();
		// Shown at LAND_BOTTOM on every Reset; PushOut and PopOut hide it.
		DoodlePlatform.ShowFeatureviewRect(DoodlePlatform.LAND_BOTTOM);
	}
	void SetProgress (){
		GetHolderByName("OptionPanel").GetComponent<UISlider>("option_sensitivity/progress").value = Singleton<GameContext>.Instance.setting_sensitivity*1.0f/100;
	}
	
	void SetToggle(GameObject go,bool toggle){
		go.GetComponent<ak_UISwitch>().On = toggle;
	}
}
