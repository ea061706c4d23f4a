using System;
using System.IO;
using Microsoft.Data.Sqlite;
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
		string dir = Path.Combine(Path.GetTempPath(), "archery-" + Guid.NewGuid().ToString("N"));
		Program.Open(dir);
		Program.Run("back");
		Program.Run("back");
		Program.Run("wait", "1");
		DoodlePlatform.Paid = true;
		try
		{
			// Gold slot 2 is product 1: Golds row 2 (22 gold).
			Program.Run("tap", "level_gold");
			Program.Run("wait", "1");
			Program.Run("tap", "shop_item2/shop_di");
			Program.Run("wait", "1");
			Assert.Equal(100 + 22, Item(dir, "item02"));

			// Bucks slot 6 is product 12: Bucks row 6 (80000 bucks).
			Program.Run("tap", "shop_buck_btn");
			Program.Run("tap", "shop_item6/shop_di");
			Program.Run("wait", "1");
			Assert.Equal(500 + 80000, Item(dir, "item01"));

			// Product 6 is the first offer, bought from its dialog: the bow is unlocked, the
			// bucks added and the offer closed.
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
			Assert.Equal(500 + 80000 + 1000, Item(dir, "item01"));
			Assert.Equal(1, Item(dir, "P_weapon_06"));
			Assert.Equal(0L, Query(dir, "SELECT triggered FROM LtoInfo WHERE key = 'lto1'"));
		}
		finally
		{
			DoodlePlatform.Paid = false;
		}
	}

	[Fact]
	public void AnUnpaidPurchaseAddsNothing()
	{
		var play = new Play();
		string output = play.Run("back", "back", "wait 1", "tap level_gold", "wait 1", "tap shop_item6/shop_di", "wait 1", "show");
		Assert.Contains("DoodlePlatform: Purchase 5 not paid", output);
		Assert.Contains("level_gold/level_goldnumber: 100", output);
		Assert.Equal(100, Item(play.Dir, "item02"));
	}

	[Fact]
	public void TheServerTimeAdvancesTheDailyCountOnceADayAndOpensTheDailyRewardOverTheMenu()
	{
		var play = new Play();
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		string first = play.Run("show", "tap 7days_day1/7days_daily", "wait 1");
		Assert.Contains("screen: ak_DailyState < ak_MenuState", first);
		Assert.Equal("1", Pref(play.Dir, "dailyCount"));
		long checkedAt = long.Parse(Pref(play.Dir, "lastDailyCheckTime"));
		Assert.InRange(checkedAt, now - 60, now + 60);

		// The same day with day 1 claimed: no pop-up, nothing moves.
		string second = play.Run("wait 2", "show");
		Assert.Contains("screen: ak_MenuState\n", second.Replace("\r", ""));
		Assert.Equal("1", Pref(play.Dir, "dailyCount"));
		Assert.Equal(checkedAt.ToString(), Pref(play.Dir, "lastDailyCheckTime"));

		// Three days later: one day is added, not three, and the daily reward opens again.
		string prefs = Path.Combine(play.Dir, "PlayerPrefs.json");
		File.WriteAllText(prefs, File.ReadAllText(prefs).Replace(checkedAt.ToString(), (checkedAt - 3 * 86400).ToString()));
		string third = play.Run("wait 2", "show");
		Assert.Contains("screen: ak_DailyState < ak_MenuState", third);
		Assert.Equal("2", Pref(play.Dir, "dailyCount"));
	}

	[Fact]
	public void TheVideoButtonAddsFiveGoldWhenTheVideoCloses()
	{
		var play = new Play();
		string output = play.Run("back", "back", "wait 1", "tap video_Reward", "wait 1", "show");
		Assert.Contains("DoodlePlatform: ShowVideoAd", output);
		Assert.Contains("level_gold/level_goldnumber: 105", output);
		Assert.Equal(105, Item(play.Dir, "item02"));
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

	internal static string Pref(string dir, string key)
	{
		using (System.Text.Json.JsonDocument prefs = System.Text.Json.JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json"))))
		{
			return prefs.RootElement.GetProperty(key)[1].GetString();
		}
	}

	internal static long Item(string dir, string id)
	{
		return Query(dir, "SELECT count FROM ItemConfig WHERE id = '" + id + "'");
	}

	internal static long Query(string dir, string sql)
	{
		using (var db = new SqliteConnection("Data Source=" + Path.Combine(dir, "game.db")))
		{
			db.Open();
			using (SqliteCommand command = db.CreateCommand())
			{
				command.CommandText = sql;
				return Convert.ToInt64(command.ExecuteScalar());
			}
		}
	}
}
