/*
 * Runs the seven-day login reward dialog. Init loads one DailyRewardInfo per day into dailys,
 * whose index i matches the button 7days_day{i+1}. ShouldShowDaily moves GameContext.dailycount on
 * once a whole day has passed since the last check, and Reset redraws every button from that count
 * and the claimed flags. Clicking a day's button goes through claimDaily, which marks and saves
 * the record, grants the items and opens the collection dialog. An Update action registered in
 * Init and removed in Destroy polls the network state, which claims depend on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Cs;
using jalriNor.Excel;
using jalriNor.Unity;

public class ak_DailyState : ak_NGUIDialogState
{
	/// <summary>
	/// Length of the reward cycle; the ids loaded in Init, the button loop in Reset and the wrap of
	/// dailycount in ShouldShowDaily all use it.
	/// </summary>
	public const int TotalDailyCount = 7;

	private List<DailyRewardInfo> dailys;

	/// <summary>
	/// Taken from messages[0] in Reset; when true, closing the dialog through PopOut calls
	/// ak_MenuState.showLtoOnce.
	/// </summary>
	private bool autoPushIn;
	
	/// <summary>
	/// Refreshed by Update while this dialog is current; claimDaily does nothing while it is false.
	/// </summary>
	private bool isNetworkOk = true;
	
	private float networkCheckInterval = 0.5f;
	
	/// <summary>
	/// Real seconds added up since the last network check.
	/// </summary>
	private float elapsed = 0;

	public ak_DailyState()
		: base()
	{
	}

	public override void Init()
	{
		AddHolder(new ak_NGUIPrefabHolder("DailyPanel"));
		AddHolder(new ak_NGUIPrefabHolder("MaskPanel"));
		// Puts the mask panel one depth below the daily panel so it draws behind it.
		GetHolderByName("MaskPanel").go.GetComponent<UIPanel>().depth 
			= GetHolderByName("DailyPanel").go.GetComponent<UIPanel>().depth - 1;

		dailys = new List<DailyRewardInfo>();

		// Index i-1 of dailys holds the record with the two-digit id, so i=7 loads
		// DailyRewardInfo_07 into index 6.
		for (int i = 1; i <= TotalDailyCount; i++)
		{
			string id = string.Format("DailyRewardInfo_{0}", i.ToString("D2"));
			DailyRewardInfo daily = ak_GameData.Instance.GetDailyRewardInfo(id);
			dailys.Add(daily);
		}

		// Update runs from here on until Destroy removes it.
		Handler.Instance.AddUpdateAction(Update);
	}
	
	public override void Destroy()
	{
		base.Destroy();
		Handler.Instance.RemoveUpdateAction(Update);
	}

	public override void OnClick(GameObject go, object obj)
	{
		base.OnClick(go, obj);
		switch (go.name)
		{
			case "7days_close":
				DoodleLegion.Instance.UILast();
				SoundManager.Instance.PlayEffect("system_button");
				break;
			case "7days_daily":
				Transform parent = go.transform.parent;
				// Parent names follow 7days_day{n}; cutting the 9-character prefix turns
				// 7days_day3 into 3, which claims index 2.
				int day = Int32.Parse(parent.name.Substring(9));
				claimDaily(parent.gameObject, day - 1);
				break;
			default:
				break;
		}
	}

	public override IEnumerator PushOut(jalriNor.UI.IUIState state, params object[] messages)
	{
		DoodlePlatform.HideFeatureview();
		return base.PushOut(state, messages);
	}
	public override IEnumerator PopOut(jalriNor.UI.IUIState state, params object[] messages)
	{
		checkLto();
		DoodlePlatform.HideFeatureview();
		return base.PopOut(state, messages);
	}

	public override void Reset(params object[] messages)
	{
		base.Reset(messages);

		if(messages.Length > 0){
			autoPushIn = (bool)messages[0];
		}

		ak_NGUIPrefabHolder panel = GetHolderByName("DailyPanel");
		int canClaim = Singleton<GameContext>.Instance.dailycount - 1;
		for (int i = 0; i < TotalDailyCount; i++)
		{
			// Each of the seven buttons is redrawn from dailycount and its claimed flag.
			GameObject go = panel.GetComponent<Transform>(string.Format("7days_day/7days_day{0}", i + 1)).gameObject;
			refreshButton(go, i);
		}
		
		DoodlePlatform.ShowFeatureviewRect(DoodlePlatform.LAND_BOTTOM);
		
		Singleton<FlurryLogger>.Instance.DailyBonus_Open();
	}

	/// <summary>
	/// Refuses while offline, when the day is already claimed, or when i is not below dailycount;
	/// with dailycount 3, only indices 0 to 2 qualify. The claimed flag is saved before any item is
	/// granted. A P_weapon reward whose count is 0 unlocks the weapon; otherwise the second reward
	/// is granted instead. The granted reward is shown in ak_CollectionDialog.
	/// </summary>
	private void claimDaily(GameObject btn, int i){
		DailyRewardInfo daily = dailys[i];
		if(!isNetworkOk){
			return;
		}
		if(daily.claimed){
			return;
		}
		
		if (i >= Singleton<GameContext>.Instance.dailycount)
		{
			Debug.Log("can not claim yet");
			return;
		}
		daily.claimed = true;
		ak_GameData.Instance.Update<DailyRewardInfo>(daily);
		refreshButton(btn, i);

		ItemConfig item = ak_GameData.Instance.GetItemConfig(dailys[i].reward_id);
		ak_RewardAdpter reward = null;
		if (item.id.Contains("P_weapon"))
		{
			if (item.count == 0)
			{
				ak_GameData.Instance.UnlockWeapon(item.id);
				reward = new ak_RewardAdpter(daily.reward_id, daily.icon, daily.reward_count);
			}
			else
			{
				ItemConfig item2 = ak_GameData.Instance.GetItemConfig(dailys[i].reward_id2);
				ak_GameData.Instance.UpdateItemConfig(item2.id, dailys[i].reward_count2, true);
				reward = new ak_RewardAdpter(daily.reward_id2, daily.icon2, daily.reward_count2);
			}
		}
		else
		{
			ak_GameData.Instance.UpdateItemConfig(item.id, dailys[i].reward_count, true);
			reward = new ak_RewardAdpter(daily.reward_id, daily.icon, daily.reward_count);
		}
		ak_NGUIManager.Instance.Next(typeof(ak_CollectionDialog).Name, false, reward);
        SoundManager.Instance.PlayEffect("system_getBonus", true);
	}

	private void refreshButton(GameObject btn, int i)
	{
		int canClaim = Singleton<GameContext>.Instance.dailycount - 1;
		GetComponent<UILabel>(btn, "7days_day").text = dailys[i].name;
		UISprite sprite = GetComponent<UISprite>(btn, "7days_daily_di2");
		sprite.enabled = dailys[i].claimed;

		// Same limit as claimDaily: index i can be claimed when i <= dailycount - 1 and it is not
		// yet claimed; such buttons get the light and rotation, and the particle node on high or
		// mid devices.
		bool claimable = i <= canClaim && !dailys[i].claimed;
		GetComponent<UISprite>(btn.gameObject, "7days_daily_light").enabled = claimable;
		GetComponent<UISprite>(btn.gameObject, "7days_yes").enabled = dailys[i].claimed;
		Color color = Color.white;
		if(claimable){
			// Claimable buttons almost hide the 7days_daily sprite with an alpha of 0.008; the
			// others keep it opaque white.
			color.a = 0.008f;
			
			if(SysInfoManager.IsSysLevelHighOrMid){
				GetGameObject(btn.gameObject, "7days_lizi").gameObject.SetActiveRecursively(true);
			}
			GetComponent<ak_ArrowRotation>(btn.gameObject, "7days_img_light").enabled = true;
			GetGameObject(btn.gameObject, "7days_img_light/7days_img_light").SetActiveRecursively(true);
		}else{
			GetGameObject(btn.gameObject, "7days_lizi").SetActiveRecursively(false);
			GetComponent<ak_ArrowRotation>(btn.gameObject, "7days_img_light").enabled = false;
			GetGameObject(btn.gameObject, "7days_img_light/7days_img_light").SetActiveRecursively(false);
		}
		GetComponent<UISprite>(btn.gameObject, "7days_daily").color = color;
		UILabel num = GetComponent<UILabel>(btn, "7days_num");
		UISprite icon = GetComponent<UISprite>(btn, "7days_icon");
		ItemConfig item = ak_GameData.Instance.GetItemConfig(dailys[i].reward_id);
		// Weapon rewards show the weapon's name and a narrower icon; other rewards show x and the
		// count.
		if (item.id.Contains("P_weapon"))
		{
			ak_NGUIResHelper.SetIcon(icon, dailys[i].icon);
			icon.GetComponent<UIStretch>().relativeSize.x = 0.82f;
			WeaponInfo weapon = ak_GameData.Instance.GetWeaponInfo(item.id);
			num.text = weapon.name;
		}
		else
		{
			ak_NGUIResHelper.SetIcon(icon, dailys[i].icon);
			num.text = string.Format("x {0}", dailys[i].reward_count);
		}
	}

	private void checkLto(){
		if(!autoPushIn){
			return;
		}
		ak_MenuState.showLtoOnce();
	}

	/// <summary>
	/// Both times count seconds from TimerManager.sFromTime. When at least one whole day separates
	/// them, it stores serverTime as the new check time and raises dailycount by one, wrapping 7 to
	/// 1 and clearing all claimed states. A gap of 1.9 days counts as 1, and a count of 7 becomes
	/// 1. Within the same day it returns true only if a reward is still available.
	/// </summary>
	public static bool ShouldShowDaily(long serverTime)
	{
		bool ret = false;
		DateTime serverDate = TimerManager.sFromTime.AddSeconds(serverTime);
		DateTime lastDate = TimerManager.sFromTime.AddSeconds(Singleton<GameContext>.Instance.lastdailychecktime);
		TimeSpan tSpan = serverDate - lastDate;
		if((int)tSpan.TotalDays >= 1){
			ret = true;
			Singleton<GameContext>.Instance.lastdailychecktime = serverTime;
			int nextCount = Singleton<GameContext>.Instance.dailycount + 1;
			if (nextCount > TotalDailyCount)
			{
				Singleton<GameContext>.Instance.dailycount = 1;
				ak_GameData.Instance.ClearDailyRewardStates();
			}
			else
			{
				Singleton<GameContext>.Instance.dailycount = nextCount;
			}
		}else{
			if(ak_GameData.Instance.DailyRewardAvailable()){
				ret = true;
			}
		}
		return ret;
	}

	private void Update()
	{
		// Checks the network every networkCheckInterval seconds of real time, but only while this
		// dialog is the current UI; the catch ignores a failed lookup of the offline tips label.
		if (elapsed >= networkCheckInterval)
		{
			
			if (DoodleLegion.Instance.UICurrent() is ak_DailyState)
			{
				isNetworkOk = DoodlePlatform.IsNetworkOk();
				try
				{
					GetHolderByName("DailyPanel").GetComponent<UILabel>("7days_di/7days_offlineTips").enabled = !isNetworkOk;
				}
				catch (System.Exception)
				{
				}
			}
			elapsed = 0;
		}
		else
		{
			elapsed += RealTime.deltaTime;
		}
	}
}
