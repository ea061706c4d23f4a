/*
 * Drives the stage-complete panel. Reset fills in the star conditions and rewards for the current
 * stage. On a first clear it also starts the UIEffect coroutine, which reveals the title,
 * missions, stars, reward counts and buttons one after another. While that coroutine runs,
 * uiEffecting is true and OnClick ignores input; after it, clicks load the Main scene, or,
 * depending on device level, the stage map or a fixed playing scene. PushIn may open the rate
 * dialog for one configured stage, and ShowAds and HideAds schedule ads around the shared
 * DoodlePlatform.adShowCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Async;
using jalriNor.Cs;
using jalriNor.Excel;
using jalriNor.Unity;
using jalriNor.Unity.Scenes;

public class ak_CompleteState : ak_NGUIPanelState
{
	/// <summary>
	/// Seconds ShowAds waits before showing its ad while adShowCount is below 2.
	/// </summary>
	private float uiEffectTime = 3.5f;
	public ak_CompleteState()
		: base()
	{
	}

	/// <summary>
	/// Set when the delayed ad queued by ShowAds fires and cleared only in Init; once it is set,
	/// ShowAds queues nothing and HideAds does not show ads.
	/// </summary>
	private bool adsShowed = false;

	/// <summary>
	/// Stops checkRate from pushing the rate dialog a second time; cleared only in Init.
	/// </summary>
	private bool rateShowed = false;

	/// <summary>
	/// True from the start of UIEffect to its end, and only UIEffect changes it; OnClick returns
	/// early while it is set.
	/// </summary>
	public bool uiEffecting = false;
	

	/// <summary>
	/// The topbar holder is added only on high or mid devices, so Reset casts and uses it only
	/// under the same check.
	/// </summary>
	public override void Init()
	{
		if (SysInfoManager.IsSysLevelHighOrMid)
		{
			AddHolder(new ak_TopbarHolder("common_topbar", false));
		}
		AddHolder(new ak_NGUIPrefabHolder("CompletePanel"));
		adsShowed = false;
		rateShowed = false;
	}

	
	/// <summary>
	/// Acts only when this state is the current UI and the reveal animation has ended; a button
	/// name the switch does not match still plays the click sound.
	/// </summary>
	public override void OnClick(GameObject go, object obj)
	{
		if (DoodleLegion.Instance.UICurrent() != this)
		{
			return;
		}
		if(uiEffecting){
			return;
		}
		SoundManager.Instance.PlayEffect("system_button");
		switch (go.name)
		{
			// Loads Main through LoadingScene without setting a scene param here, unlike the
			// yellow button.
			case "win_bluebutton":
				DoodleLegion.Instance.UINext<ak_LoadingState>();
				DoodleLegion.Instance.SceneLoadAsync("Main", "LoadingScene", null);
				break;
			case "win_yellowbutton":
				// High or mid devices go back to Main with a stagemap param that carries the stage
				// id if StageCleared is true, or an empty id if not; lower devices instead load
				// PlayingScene with a fixed level param.
				if (SysInfoManager.IsSysLevelHighOrMid)
				{
					string passStagesId = string.Empty;
					StageConfig currStage = ak_Global.Instance.GetCurrStageConfig();
					if (currStage.StageCleared())
					{
						passStagesId = currStage.id;
					}
					SceneManager.Instance.SetSceneParam("Main", new MainSceneParam("stagemap", string.Empty, passStagesId));
					DoodleLegion.Instance.UINext<ak_LoadingState>();
					DoodleLegion.Instance.SceneLoadAsync("Main", "LoadingScene", null);
				}
				else
				{
					DoodleLegion.Instance.UINext<ak_LoadingState>();
					SceneManager.Instance.SetSceneParam("PlayingScene", new MySceneParam("RC1_Special_01"));
					DoodleLegion.Instance.SceneLoadAsync("PlayingScene", "LoadingScene", null);
				}
				break;
		}
	}
	
	/// <summary>
	/// Hides the feature view, then shows an ad once more than two have been counted, unless the
	/// delayed ad from ShowAds has fired. A count of exactly 2 is raised to 3, so the next HideAds
	/// call passes the first check.
	/// </summary>
	public override void HideAds()
	{
		DoodlePlatform.HideFeatureview();
		if(DoodlePlatform.adShowCount > 2 && !adsShowed){
			DoodlePlatform.ShowAds();
		}
		if(DoodlePlatform.adShowCount == 2){
			DoodlePlatform.adShowCount ++;
		}
	}

	/// <summary>
	/// Works only with ads on and no delayed ad shown yet. While adShowCount is below 2 it queues
	/// an ad after uiEffectTime, and in both cases it shows the bottom feature view.
	/// </summary>
	public override void ShowAds()
	{
		if (GameContext.SHOW_ADS && !adsShowed)
		{
			if(DoodlePlatform.adShowCount < 2){
				Handler.Instance.HandleDelay((Handler.Message message) =>{
					adsShowed = true;
					DoodlePlatform.ShowAds();
				}, uiEffectTime, true);
			}
			DoodlePlatform.ShowFeatureviewRect(DoodlePlatform.LAND_BOTTOM);
		}
	}

	/// <summary>
	/// Runs the base PushIn coroutine to its end, passing on each yielded value, and only then
	/// compares the current stage id with rate_stage_id; a null stage config skips the check.
	/// </summary>
	public override IEnumerator PushIn(jalriNor.UI.IUIState state, params object[] messages)
	{
		IEnumerator coroutine = base.PushIn(state, messages);
		while (coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
		StageConfig currConfig = SingletonScript<ak_Global>.Instance.GetCurrStageConfig();
		if(currConfig != null){
			if (currConfig.id.Equals(Singleton<GameContext>.Instance.rate_stage_id))
			{
				checkRate();
			}
		}
		yield break;
	}

	/// <summary>
	/// Acts only while SHOW_ADS is false. It stores RATE as true and turns SHOW_ADS on, so later
	/// calls skip this branch while it stays on, then pushes ak_RateState after 0.3 seconds.
	/// </summary>
	private void checkRate(){
		if(!GameContext.SHOW_ADS && !rateShowed){
			Singleton<GameContext>.Instance.SetKvPref<bool>("RATE", true);
			GameContext.SHOW_ADS = true;
			Handler.Instance.HandleDelay((msg) => { 
				DoodleLegion.Instance.UINext<ak_RateState>(); 
			}, 0.3f, true);
			rateShowed = true;
		}
	}

	public override void Reset(params object[] messages)
	{
		base.Reset(messages);
		// The cast to ak_TopbarHolder relies on Init having added the topbar under the same device
		// check; the main camera blur is switched on only on these devices.
		if (SysInfoManager.IsSysLevelHighOrMid)
		{
			((ak_TopbarHolder)GetHolderByName("common_topbar")).ResetView();
			GetHolderByName("CompletePanel").GetGameObject("win_win/win_home").SetActiveRecursively(true);
			ak_InGameManager.Instance.GetMainCamera().GetComponent<SimpleBlurEffect>().enabled = true;
			SimpleBlurEffect.setBlurActive(true);
		}
		else
		{
			GetHolderByName("CompletePanel").GetGameObject("win_win/win_home").SetActiveRecursively(false);
		}

		StageConfig currConfig = ak_Global.Instance.GetCurrStageConfig();

		// messages[0], when present, is read as a bool first-clear flag; with no message or false
		// the method returns here, so no rewards are filled in, UIEffect does not start and
		// uiEffecting keeps its value.
		bool firstClear = messages.Length > 0 ? (bool)messages[0] : false;
		if(!firstClear){
			return;
		}
		
		//show rewards
		ak_NGUIPrefabHolder panel = GetHolderByName("CompletePanel");
		if (currConfig != null)
		{
			// star_conds is a comma list of StarCondConfig ids; entry i fills win_mission{i+1}, so
			// three ids map to win_mission1 to win_mission3, and StarClearAt(i) chooses the star
			// sprite.
			string[] star_cond_ids = currConfig.star_conds.Split(',');
			for (int i = 0; i < star_cond_ids.Length; i++)
			{
				bool clearFlag = currConfig.StarClearAt(i);
				
				StarCondConfig condConfig = ak_GameData.Instance.GetStarCond(star_cond_ids[i]);
				string star_spName = clearFlag ? "star_level" : "star_icon2";
				string path = string.Format("win_win/win_mission/win_mission{0}/win_mission", i + 1);
				// A missing condition config shows placeholder text and leaves that row's star
				// sprite as it was.
				if (condConfig == null)
				{
					panel.GetComponent<UILabel>(path).text = "XXX : star cond is NULL" ;
				}
				else
				{
					panel.GetComponent<UILabel>(path).text = condConfig.ui_description ;
					string di_spName = clearFlag ? "mission_get" : "mission";
					string pathPrefix = string.Format("win_win/win_mission/win_mission{0}/win_mission_1/", i + 1);
					panel.GetComponent<UISprite>(pathPrefix + "win_star_icon2").spriteName = star_spName;
				}
			}

			// reward_base is a comma list of RewardConfig ids. Unknown ids are skipped, item01
			// counts go to the win_money label and item03 counts to the win_exp label, written as
			// x plus the count, so a count of 50 gives x50.
			string[] base_ids = currConfig.reward_base.Split(',');
			for (int i = 0; i < base_ids.Length; i++)
			{
				RewardConfig reward = ak_GameData.Instance.GetRewardConfig(base_ids[i]);
				if (reward == null)
				{
					continue;
				}
				ItemConfig item = ak_GameData.Instance.GetItemConfig(reward.reward_type);
				if (item.id.Equals("item01"))
				{
					panel.GetComponent<UILabel>("win_win/win_reword/win_silverreword/win_money/win_numberm").text = string.Format("x{0}", reward.count);
				}
				else if (item.id.Equals("item03"))
				{
					panel.GetComponent<UILabel>("win_win/win_reword/win_silverreword/win_exp/win_numbere").text = string.Format("x{0}", reward.count);
				}
			}

			// The gold reward shows only when LastStarNum is not a full star count but the current
			// stage config now is.
			bool getGoldReward = (!StageConfig.IsFullStar(ak_InGameManager.Instance.LastStarNum))
				&& currConfig.IsFullStar();

			panel.GetComponent<Transform>("win_win/win_reword/win_goldreword").gameObject.SetActiveRecursively(getGoldReward);
			if (getGoldReward)
			{
				// Only the first reward_ex id is read, and its count is written only when its item
				// is item02.
				string[] additonal_ids = currConfig.reward_ex.Split(',');
				RewardConfig reward = ak_GameData.Instance.GetRewardConfig(additonal_ids[0]);
				if (reward != null)
				{
					ItemConfig item = ak_GameData.Instance.GetItemConfig(reward.reward_type);
					if (item.id.Equals("item02"))
					{
						panel.GetComponent<UILabel>("win_win/win_reword/win_goldreword/win_gold/win_numberg").text = string.Format("x{0}", reward.count);
					}
				}
			}
		}

		// The reveal runs as a coroutine on Handler; it sets uiEffecting as soon as it starts,
		// which blocks OnClick until it finishes.
		Handler.Instance.StartCoroutine(UIEffect());

	}

	/// <summary>
	/// Finds the stage after the current one in its chapter, stores its id in ak_Global and returns
	/// its level_file. If the current stage is last or not found, it parses the number after the
	/// 7-character prefix (chapter3 gives 3) and moves to the first stage of chapter4, provided 3
	/// is below MAX_CHAPTER_ID. Past the last chapter it returns an empty string and leaves
	/// ak_Global unchanged.
	/// </summary>
	private string nextMission(){
		string curChapterId = ak_Global.Instance.CurrentChapterId;
		string curStageId = ak_Global.Instance.CurrentStageId;
		List<StageConfig> stages = ak_GameData.Instance.GetChapterStages(curChapterId);
		for (int i = 0; i < stages.Count; i++)
		{
			if (stages[i].id.Equals(curStageId) && i < stages.Count - 1)
			{
				ak_Global.Instance.CurrentStageId = stages[i + 1].id;
				return stages[i + 1].level_file;
			}
		}
		
		//match next chapter
		string chapterId = string.Empty;
		int chapter = Int32.Parse(curChapterId.Substring(7));
		if (chapter < ak_GameData.Instance.MAX_CHAPTER_ID)
		{
			chapterId = string.Format("chapter{0}", chapter + 1);
		}
		
		if(chapterId != string.Empty){
			stages = ak_GameData.Instance.GetChapterStages(chapterId);
			ak_Global.Instance.CurrentChapterId = chapterId;
			ak_Global.Instance.CurrentStageId = stages[0].id;
			return stages[0].level_file;
		}
		
		return string.Empty;
	}

	/// <summary>
	/// Each wait builds a WaitForRealSeconds and steps it with MoveNext, yielding null each frame
	/// until that step's time has passed, so the steps run strictly in order.
	/// </summary>
	private IEnumerator UIEffect(){
		uiEffecting = true;

		StageConfig currConfig = ak_Global.Instance.GetCurrStageConfig();

		ak_NGUIPrefabHolder panel = GetHolderByName("CompletePanel");

		IEnumerator coroutine = null;
		TweenAlpha ta = null;

		// fadein win_win title
		panel.GetGameObject("win_win/win_home").SetActiveRecursively(false);
		panel.GetGameObject("win_win/win_mission").SetActiveRecursively(false);
		panel.GetGameObject("win_win/win_mission_word").SetActiveRecursively(false);
		panel.GetGameObject("win_win/win_next").SetActiveRecursively(false);
		panel.GetGameObject("win_win/win_reword").SetActiveRecursively(false);

		panel.GetGameObject("win_win/win_mission_word").SetActiveRecursively(true);
		UISprite title = panel.GetComponent<UISprite>("win_win/win_mission_word");
		// playTween restarts the tween on the title and returns its duration, which sets how long
		// this step waits.
		coroutine = new WaitForRealSeconds(playTween(title.transform)).CoroutineMethod();
		while (coroutine.MoveNext())
		{
			yield return null;
		}
		
		panel.GetGameObject("win_win/win_mission").SetActiveRecursively(true);
		GameObject mission1 = panel.GetGameObject("win_win/win_mission/win_mission1");
		GameObject mission2 = panel.GetGameObject("win_win/win_mission/win_mission2");
		GameObject mission3 = panel.GetGameObject("win_win/win_mission/win_mission3");
			
		// Rewinds the slide tweens of all three rows so each one starts from its first frame when
		// it is played below.
		mission1.GetComponent<TweenAnchor>().ResetToBeginning();
		mission2.GetComponent<TweenAnchor>().ResetToBeginning();
		mission3.GetComponent<TweenAnchor>().ResetToBeginning();
			
		// show mission1
		coroutine = new WaitForRealSeconds(playTween(mission1.transform)).CoroutineMethod();
		while (coroutine.MoveNext())
		{
			yield return null;
		}
		// show mission2
		coroutine = new WaitForRealSeconds(playTween(mission2.transform)).CoroutineMethod();
		while (coroutine.MoveNext())
		{
			yield return null;
		}
		// show mission3
		coroutine = new WaitForRealSeconds(playTween(mission3.transform)).CoroutineMethod();
		while (coroutine.MoveNext())
		{
			yield return null;
		}
			
		// check star condition clear or not
		string[] conds = currConfig.star_conds.Split(',');
		for(int i = 0; i < conds.Length; i ++){
			bool clearFlag = currConfig.StarClearAt(i);
				
			StarCondConfig condConfig = ak_GameData.Instance.GetStarCond(conds[i]);
			string di_spName = clearFlag ? "mission_get" : "mission";
			string star_spName = clearFlag ? "star_level" : "star_icon2";
			string pathPrefix = string.Format("win_win/win_mission/win_mission{0}/win_mission_1/", i + 1);
			panel.GetComponent<UISprite>(pathPrefix + "win_star_icon2").spriteName = star_spName;
				
			if(clearFlag){
				string path = string.Format("win_win/win_mission/win_mission{0}/win_mission", i + 1);
				panel.GetComponent<UILabel>(path).color = Color.white ;
				panel.GetComponent<UISprite>(pathPrefix + "win_mission_get").enabled = true;
				ta = UITweener.Begin<TweenAlpha>(panel.GetGameObject(pathPrefix + "win_mission_get"), 0.2f);
				ta.from = 0;
				ta.to = 1;
				ta.ResetToBeginning();
				coroutine = new WaitForRealSeconds(ta.duration).CoroutineMethod();
				while (coroutine.MoveNext())
				{
					yield return null;
				}
					
				TweenScale ts = panel.GetComponent<TweenScale>(pathPrefix + "win_star_icon2");
				ts.ResetToBeginning();
				ts.enabled = true;
				coroutine = new WaitForRealSeconds(ts.duration).CoroutineMethod();
				while (coroutine.MoveNext())
				{
					yield return null;
				}
			}
		}

		// Same rule as in Reset: gold appears only when LastStarNum is not full and the stage
		// config now is.
		bool getGoldReward = (!StageConfig.IsFullStar(ak_InGameManager.Instance.LastStarNum))
			&& currConfig.IsFullStar();

		panel.GetGameObject("win_win/win_reword").SetActiveRecursively(true);

		UISprite silverIcon = panel.GetComponent<UISprite>("win_win/win_reword/win_silverreword/win_money/win_money_icon");
		UILabel silverNum = panel.GetComponent<UILabel>("win_win/win_reword/win_silverreword/win_money/win_numberm");
		UILabel expLabel = panel.GetComponent<UILabel>("win_win/win_reword/win_silverreword/win_exp/win_numbere_d0");
		UILabel expNum = panel.GetComponent<UILabel>("win_win/win_reword/win_silverreword/win_exp/win_numbere");

		UISprite goldIcon = panel.GetComponent<UISprite>("win_win/win_reword/win_goldreword/win_gold/win_gold_icon");
		UISprite goldLight = panel.GetComponent<UISprite>("win_win/win_reword/win_goldreword/win_gold/win_gold_light");
		UILabel goldNum = panel.GetComponent<UILabel>("win_win/win_reword/win_goldreword/win_gold/win_numberg");
		
		// All reward icons and numbers are hidden so they can be enabled one at a time below; the
		// gold ones stay hidden unless getGoldReward is true.
		silverIcon.enabled = false;
		silverNum.enabled = false;
		expLabel.enabled = false;
		expNum.enabled = false;
		goldIcon.enabled = false;
		goldLight.enabled = false;
		goldNum.enabled = false;
			
		float fadeinTime = 0.3f;
		// Fades start 0.05 seconds apart; the wait after the exp label also covers its 0.3-second
		// fade, so the numbers roll only after it ends.
		playFadeIn(panel.GetGameObject("win_win/win_reword/win_reward"), fadeinTime);
		coroutine = new WaitForRealSeconds(0.05f).CoroutineMethod();
		while (coroutine.MoveNext())
		{
			yield return null;
		}
		
		// show sliver icon
		silverIcon.enabled = true;
		playFadeIn(silverIcon.gameObject, fadeinTime);
		coroutine = new WaitForRealSeconds(0.05f).CoroutineMethod();
		while (coroutine.MoveNext())
		{
			yield return null;
		}
		// show exp label
		expLabel.enabled = true;
		playFadeIn(expLabel.gameObject, fadeinTime);
		coroutine = new WaitForRealSeconds(0.05f + fadeinTime).CoroutineMethod();
		while (coroutine.MoveNext())
		{
			yield return null;
		}

		string[] base_rewards = currConfig.reward_base.Split(',');
		for (int i = 0; i < base_rewards.Length; i++)
		{
			RewardConfig reward = ak_GameData.Instance.GetRewardConfig(base_rewards[i]);
			if (reward == null)
			{
				continue;
			}
			ItemConfig item = ak_GameData.Instance.GetItemConfig(reward.reward_type);
			// Each known base reward rolls its count on its own coroutine, so they run side by
			// side; the 1-second wait below matches their 1-second duration.
			switch(item.id){
			case "item01": // silver number
				silverNum.enabled = true;
				Handler.Instance.StartCoroutine(rollNumber(silverNum, 1, reward.count, 1));
				break;
			case "item03": // exp
				expNum.enabled = true;
				Handler.Instance.StartCoroutine(rollNumber(expNum, 1, reward.count, 1));
				break;
			}
		}
		
		coroutine = new WaitForRealSeconds(1.0f).CoroutineMethod();
		while (coroutine.MoveNext())
		{
			yield return null;
		}
		
		
		// The gold icon's scale tween is restarted and its full duration waited out before the
		// gold count rolls for 0.4 seconds.
		if(getGoldReward){
			// bling gold icon
			goldIcon.enabled = true;
			goldIcon.GetComponent<TweenScale>().ResetToBeginning();
			goldIcon.GetComponent<TweenScale>().enabled = true;
			goldLight.enabled = true;
			coroutine = new WaitForRealSeconds(goldIcon.GetComponent<TweenScale>().duration).CoroutineMethod();
			while (coroutine.MoveNext())
			{
				yield return null;
			}
			
		}
		
		if(getGoldReward){
			// show gold number
			string[] additional_rewards = currConfig.reward_ex.Split(',');
			RewardConfig reward = ak_GameData.Instance.GetRewardConfig(additional_rewards[0]);
			if (reward != null)
			{
				ItemConfig item = ak_GameData.Instance.GetItemConfig(reward.reward_type);
				if(item.id.Equals("item02")){
					goldNum.enabled = true;
					Handler.Instance.StartCoroutine(rollNumber(goldNum, 1, reward.count, 0.4f));
				}
			}
			coroutine = new WaitForRealSeconds(0.4f).CoroutineMethod();
			while (coroutine.MoveNext())
			{
				yield return null;
			}
		}

		// Home stays hidden on low devices, as in Reset; both fades take 0.5 seconds, and the wait
		// below lets them finish before uiEffecting clears and clicks are accepted again.
		panel.GetGameObject("win_win/win_home").SetActiveRecursively(SysInfoManager.IsSysLevelHighOrMid);
		panel.GetGameObject("win_win/win_next").SetActiveRecursively(true);
		playFadeIn(panel.GetGameObject("win_win/win_home"), 0.5f);
		playFadeIn(panel.GetGameObject("win_win/win_next"), 0.5f);
		
		coroutine = new WaitForRealSeconds(0.5f).CoroutineMethod();
		while (coroutine.MoveNext())
		{
			yield return null;
		}

		uiEffecting = false;
	}

	/// <summary>
	/// Needs a UITweener on the transform; it resets the tween, plays it forward and returns its
	/// duration for the caller to wait on.
	/// </summary>
	private float playTween(Transform t){
		UITweener tween = t.GetComponent<UITweener>();
		tween.ResetToBeginning();
		tween.PlayForward();
		return tween.duration;
	}

	/// <summary>
	/// NGUI's Begin adds or fetches a TweenAlpha and starts it from 0 to 1 over the given seconds;
	/// this method does not wait, so callers wait on their own.
	/// </summary>
	private void playFadeIn(GameObject go, float duration){
		TweenAlpha ta = UITweener.Begin<TweenAlpha>(go, duration);
		ta.from = 0;
		ta.to = 1;
		ta.ResetToBeginning();
	}

	/// <summary>
	/// Each frame it writes (to - from) scaled by the fraction of duration that has passed in real
	/// seconds, then writes exactly to at the end. With from 1, to 100 and duration 1, at 0.5
	/// seconds the label shows x49, and finally x100.
	/// </summary>
	private IEnumerator rollNumber(UILabel label, int from, int to, float duration){
		float startTime = Time.realtimeSinceStartup;
		float elapsed = 0;
		while(elapsed < duration){
			elapsed = Time.realtimeSinceStartup - startTime;
			label.text = "x" + ((int)((to - from) * elapsed / duration)).ToString();
			yield return null;
		}
		label.text = "x" + to.ToString();
	}

	/// <summary>
	/// Reading gives null every time, while setting still stores the value in the base.
	/// </summary>
	public override jalriNor.UI.IUIState LastState
	{
		get
		{
			return null;
		}
		set
		{
			base.LastState = value;
		}
	}
}
