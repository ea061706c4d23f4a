using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PlatformTests
{
	/// <summary>
	/// The one in-process start of the test assembly: billing is set paid here, which a start in
	/// its own process can't be.
	/// </summary>
	[Fact]
	public void APaidPurchaseAddsTheGoldsRowTheBucksRowAndTheOffersRewards()
	{
		var play = new Play();
		play.Seen(MenuTests.Hints);
		Program.Open(play.Dir);
		foreach (string command in MenuTests.ToMenu)
		{
			Program.Run(command.Split(' '));
		}
		DoodlePlatform.Paid = true;
		try
		{
			// Gold slot 2 is product 1: Golds row 2 (22 gold).
			Program.Run("tap", "level_gold");
			Program.Run("wait", "1");
			Program.Run("tap", "shop_item2/shop_di");
			Program.Run("wait", "1");
			Assert.Equal(100 + 22, play.Item("item02"));

			// Bucks slot 6 is product 12: Bucks row 6 (80000 bucks).
			Program.Run("tap", "shop_buck_btn");
			Program.Run("tap", "shop_item6/shop_di");
			Program.Run("wait", "1");
			Assert.Equal(500 + 80000, play.Item("item01"));

			// Product 6 is the first offer, bought from its dialog: the bow is unlocked, the
			// bucks added, the offer closed and the weapon screen opened.
			Program.Run("back");
			Program.Run("wait", "1");
			jalriNor.Excel.LtoInfo offer = ak_GameData.Instance.GetLtoInfoByTrigger("stage1");
			offer.Offer(true);
			ak_GameData.Instance.Update<jalriNor.Excel.LtoInfo>(offer);
			jalriNor.Unity.SingletonScript<ak_NGUIManager>.Instance.GetState<ak_MenuState>().Reset();
			Program.Run("tap", "main_gift/main_gift");
			Program.Run("wait", "1");
			Program.Run("tap", "LTO_yellowbutton");
			Program.Run("wait", "1");
			Assert.Equal(500 + 80000 + 1000, play.Item("item01"));
			Assert.Equal(1, play.Item("P_weapon_06"));
			Assert.Equal(0L, play.Query("SELECT triggered FROM LtoInfo WHERE key = 'lto1'"));
			Assert.IsType<ak_WeaponUpgradeState>(Touch.Shown());
		}
		finally
		{
			DoodlePlatform.Paid = false;
		}
	}

	[Fact]
	public void TheServerTimeAdvancesTheDailyCountOnceADayAndOpensTheDailyRewardOverTheMenu()
	{
		var play = new Play();
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		play.Seen(MenuTests.Hints);
		string first = play.Run("show", "tap 7days_day1/7days_daily", "wait 1");
		Assert.Contains("screen: ak_DailyState < ak_MenuState", first);
		Assert.Equal("1", play.Pref("dailyCount"));
		long checkedAt = long.Parse(play.Pref("lastDailyCheckTime"));
		Assert.InRange(checkedAt, now - 60, now + 60);

		// The same day with day 1 claimed: no pop-up, nothing moves.
		string second = play.Run("wait 2", "show");
		Assert.Contains("screen: ak_MenuState\n", second.Replace("\r", ""));
		Assert.Equal("1", play.Pref("dailyCount"));
		Assert.Equal(checkedAt.ToString(), play.Pref("lastDailyCheckTime"));

		// Three days later: one day is added, not three, and the daily reward opens again.
		string prefs = Path.Combine(play.Dir, "PlayerPrefs.json");
		File.WriteAllText(prefs, File.ReadAllText(prefs).Replace(checkedAt.ToString(), (checkedAt - 3 * 86400).ToString()));
		string third = play.Run("wait 2", "show");
		Assert.Contains("screen: ak_DailyState < ak_MenuState", third);
		Assert.Equal("2", play.Pref("dailyCount"));
	}

	[Fact]
	public void TheVideoButtonAddsFiveGoldWhenTheVideoCloses()
	{
		var play = new Play();
		string output = MenuTests.Run(play, "tap video_Reward", "wait 1", "show");
		Assert.Contains("DoodlePlatform: ShowVideoAd", output);
		Assert.Contains("level_gold/level_goldnumber: 105", output);
		Assert.Equal(105, play.Item("item02"));
	}

	[Fact]
	public void ScreensShowAndHideAdsAndBackFirstClosesAFullScreenAd()
	{
		string output = new Play().Run("show", "back", "show", "back", "wait 1", "show");
		string[] steps = output.Split("> ");
		// The menu's first ad and the daily screen's feature view.
		Assert.Contains("DoodlePlatform: ShowAds", steps[0]);
		Assert.Contains("DoodlePlatform: ShowFeatureviewRect 0", steps[0]);
		// Back closes the ad and leaves the daily screen.
		Assert.Contains("DoodlePlatform: HideAds", steps[2]);
		Assert.Contains("screen: ak_DailyState < ak_MenuState", steps[3]);
		// The next back closes the daily screen and its feature view.
		Assert.Contains("DoodlePlatform: HideFeatureview", steps[5]);
		Assert.Contains("screen: ak_MenuState", steps[6]);
	}
}
