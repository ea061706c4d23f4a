/*
 * Runs the in-game pause dialog. Reset pauses the game and fills the panel from the current stage
 * config: the description, one row per star condition, the restart cost and the home button.
 * OnItemInfo runs from Reset and on each ItemConfig event, and it keeps the energy display
 * current. Clicks return to Main, restart for energy, or resume. Leaving through PushOut or PopOut
 * unpauses the game and hides the feature view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using jalriNor.UI;
using jalriNor.Unity;
using jalriNor.Cs;
using jalriNor.Excel;

public class ak_PauseState : ak_NGUIDialogState
{
	static Dictionary<string,int> map;
	
	static Dictionary<string,int> dialogMap;
    public ak_PauseState()
        : base()
	{ }
	
	public override void Init()
	{
		AddHolder(new ak_NGUIPrefabHolder("PausePanel"));
		AddHolder(new ak_NGUIPrefabHolder("MaskPanel"));
		// The mask sits one depth below the pause panel so it draws behind it.
		GetHolderByName("MaskPanel").go.GetComponent<UIPanel>().depth = GetHolderByName("PausePanel").go.GetComponent<UIPanel>().depth-1;
		
		//注册状态变化
		ak_EventManager.Instance.Register<ItemConfig>(OnItemInfo);

	}
	

	public override void Destroy ()
	{
		base.Destroy ();
		//解注册
		ak_EventManager.Instance.Unregister<ItemConfig>(OnItemInfo);
	}
	
	
	
	public override void OnClick (GameObject go, object obj)
	{
		// The sound plays for every click, including names the switch does not handle.
		SingletonScript<SoundManager>.Instance.PlayEffect("system_button", false);
		
		base.OnClick (go, obj);
		switch(go.name){
		case "pause_bluebutton":
			// Time.timeScale is global and persists across scene loads, so it is set back to 1
			// before leaving for Main.
			Time.timeScale = 1;
			// 停止接受触发逻辑
			SingletonScript<ak_InGameManager>.Instance.WaveManager.StopCurrentTriggerListening();
			Singleton<DoodleLegion>.Instance.UINext<ak_LoadingState>();
			Singleton<DoodleLegion>.Instance.SceneLoadAsync("Main","LoadingScene");
			break;
		case "pause_yellowbutton":
			StageConfig cfg = SingletonScript<ak_Global>.Instance.GetCurrStageConfig();
			// Restart proceeds only if UseEnergy returns true for the stage's energy_count;
			// otherwise the click does nothing beyond the sound.
			if(ak_GameData.Instance.UseEnergy(cfg.energy_count)){
				Singleton<DoodleLegion>.Instance.UINext<ak_LoadingState>();
				Singleton<DoodleLegion>.Instance.SceneLoadAsync("PlayingScene","LoadingScene");
			}
			break;
		case "resume":
		case "pause_close":
			SingletonScript<ak_InGameManager>.Instance.OnPause(false);
			Singleton<DoodleLegion>.Instance.UILast();
			break;		
		}
	}
	
	public override IEnumerator PushOut (IUIState state, params object[] messages)
	{
		// Both exit paths unpause, so the game resumes however the dialog is left.
		SingletonScript<ak_InGameManager>.Instance.OnPause(false);
		DoodlePlatform.HideFeatureview();
		return base.PushOut (state, messages);
	}
	
	/// <summary>
	/// The getter always returns the playing state, whatever was assigned; the setter still passes
	/// values to base.
	/// </summary>
	public override IUIState LastState {
		get {
			return SingletonScript<ak_NGUIManager>.Instance.GetState(typeof(ak_PlayingState).Name);
		}
		set {
			base.LastState = value;
		}
	}
	
	
	public override IEnumerator PopOut (IUIState state, params object[] messages)
	{
		SingletonScript<ak_InGameManager>.Instance.OnPause(false);
		DoodlePlatform.HideFeatureview();
		return base.PopOut (state, messages);
	}
	
	public override void Reset (params object[] messages)
	{
		// Pausing comes first, so the game is stopped even if the lookup below fails; on that
		// early return, the feature view and home button are left as they were.
		SingletonScript<ak_InGameManager>.Instance.OnPause(true);
		base.Reset (messages);
		// 根据当前章节和关卡更新暂停面板
		string currChapter = SingletonScript<ak_Global>.Instance.CurrentChapterId;
		string currStage = SingletonScript<ak_Global>.Instance.CurrentStageId;
		StageConfig stageConfig = ak_GameData.Instance.GetStageConfig(currChapter, currStage);
		if(stageConfig == null){
			Debug.LogError(string.Format("chapter : {0}, starge : {1} - config is null",currChapter, currStage));
			return;
		}
		
		// 关卡描述
		GetHolderByName("PausePanel").GetComponent<UILabel>("pause_mission/pause_mission").text = stageConfig.description;
		// Condition i fills slot i+1 and reads bit i of the star mask; a missing condition config
		// leaves that slot unchanged.
		string[] starCond = stageConfig.star_conds.Split(',');
		for (int i = 0; i < starCond.Length; i++)
		{
			StarCondConfig starCondConfig = ak_GameData.Instance.GetStarCond(starCond[i]);
			if(starCondConfig == null)continue;
			// 条件描述
			string path = string.Format("pause_mission/pause_mission{0}/pause_info{1}", i+1, i+1);
			UILabel lbl = GetHolderByName("PausePanel").GetComponent<UILabel>(path);
			lbl.text = starCondConfig.ui_description;
			
			// 条件完成状态（包括本次游戏完成的以及存档中的部分）
			int completedStars = stageConfig.star_completed | SingletonScript<ak_InGameManager>.Instance.TmpStarNum;
			bool isCompleted = ((completedStars&(1<<i)) != 0);
			string spName = isCompleted?"star_level":"star_icon2";
			// 星星图标
			path = string.Format("pause_mission/pause_mission{0}/pause_star_icon2", i+1);
			GetHolderByName("PausePanel").GetComponent<UISprite>(path).spriteName = spName;
			// 条件描述字体颜色
			UnityEngine.Color color = lbl.color;
			if(isCompleted){
				// Completed conditions are dimmed to alpha 0.55.
				color.a = 0.55f;
			}
			lbl.color = color;
		}
		// Fills the energy display now; later ItemConfig events update it while the dialog exists.
		OnItemInfo(ak_GameData.Instance.GetItemConfig("item04"));
		// 更新重新开始按钮中能量的消耗
		GetHolderByName("PausePanel").GetComponent<UILabel>("pause_restart/pause_energy_count").text = "-"+stageConfig.energy_count;

		// 打开浮动广告
		DoodlePlatform.ShowFeatureviewRect(DoodlePlatform.LAND_BOTTOM);
		
		//是否显示返回主界面
		GetHolderByName("PausePanel").GetGameObject("pause_home").SetActiveRecursively(SysInfoManager.IsSysLevelHighOrMid);
	}
	
	/// <summary>
	/// Reacts only to item04, comparing its count with the stage's energy_count. With count 12 and
	/// cost 5, it shows 12 and 7 and unmasks restart; with count 3, it hides the after label and
	/// masks the restart button.
	/// </summary>
	void OnItemInfo(ItemConfig itemInfo){
		switch(itemInfo.id){
		case "item04":
			StageConfig stageCfg = SingletonScript<ak_Global>.Instance.GetCurrStageConfig();
			GetHolderByName("PausePanel").GetComponent<UILabel>("pause_energy/pause_energy_before").text = itemInfo.count.ToString();
			//设置light的是否可见
			if(itemInfo.count>=stageCfg.energy_count){
				GetHolderByName("PausePanel").GetGameObject("pause_energy/pause_energy_after").SetActiveRecursively(true);
				GetHolderByName("PausePanel").GetComponent<UILabel>("pause_energy/pause_energy_after").text = (itemInfo.count - stageCfg.energy_count).ToString();
				GetHolderByName("PausePanel").GetComponent<UISprite>("pause_restart/pause_mask").enabled = false;
			}else{
				GetHolderByName("PausePanel").GetGameObject("pause_energy/pause_energy_after").SetActiveRecursively(false);
				GetHolderByName("PausePanel").GetComponent<UISprite>("pause_restart/pause_mask").enabled = true;
			}
			break;
		}
	}
}
