using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static MenuTests;

/// <summary>
/// Rewards, run from the player's start: the daily reward, achievements with their progress and
/// banner, and the limited-time offer.
/// </summary>
public class RewardTests
{
	[Fact]
	public void TheDueDayIsClaimedOnceThroughTheCollectionDialogAndAFutureDayIsRefused()
	{
		var play = new Play();
		// A new profile past the first hints opens the daily screen over the menu on day 1.
		play.Seen(Hints);
		string output = play.Run("tap 7days_day1/7days_daily", "wait 1", "show",
			"tap tanchuang_yellowbutton", "wait 1", "show",
			"tap 7days_day1/7days_daily", "tap 7days_day2/7days_daily", "wait 1", "show");

		string collected = After(output, "show", 1);
		Assert.Contains("screen: ak_CollectionDialog", collected);
		Assert.Contains("tanchuang_detail/tanchuang_num: x100\n", collected);
		Assert.Contains("level_money/level_moeynumber: 600\n", collected);
		Assert.Contains("screen: ak_DailyState < ak_MenuState\n", After(output, "show", 2));
		// Day 1 again and day 2 (not due yet) give nothing and open nothing.
		Assert.Contains("can not claim yet", After(output, "tap 7days_day2/7days_daily"));
		string refused = After(output, "show", 3);
		Assert.Contains("screen: ak_DailyState < ak_MenuState\n", refused);
		Assert.Contains("level_money/level_moeynumber: 600\n", refused);
		Assert.Equal(600, play.Item("item01"));
		Assert.Equal(100, play.Item("item02"));
		Assert.Equal(1, play.Query("SELECT claimed FROM DailyRewardInfo WHERE id = 'DailyRewardInfo_01'"));
		Assert.Equal(0, play.Query("SELECT COUNT(*) FROM DailyRewardInfo WHERE claimed = 1 AND id <> 'DailyRewardInfo_01'"));
	}

	[Fact]
	public void ARewardWithNoTopBarTargetLeavesNoFlyingItemBehind()
	{
		var play = new Play();
		play.Seen(Hints);
		play.Run("quit");
		play.Query("UPDATE DailyRewardInfo SET reward_id = 'item04' WHERE id = 'DailyRewardInfo_01'");
		string output = play.Run("tap 7days_day1/7days_daily", "wait 1", "tap tanchuang_yellowbutton", "wait 2", "show");
		Assert.DoesNotContain("BezierItem", After(output, "show"));
	}

	/// <summary>
	/// Owning a second bow completes the Collector achievement and shows its
	/// banner; on the achievement screen it is selected and claimed once, a not-done one is
	/// refused.
	/// </summary>
	[Fact]
	public void ADoneAchievementShowsItsBannerAndIsClaimedOnceANotDoneOneIsRefused()
	{
		var play = new Play();
		string output = Run(play, "tap main_upgrade/main_blue", "wait 1", "tap upgrade_btn01/upgrade_bowblue/upgrade_bow1_bg", "wait 1",
			"tap upgrade_start_yellow", "wait 1", "show", "tap level_back", "wait 1", "show main_achievements/main_new",
			"tap main_achievements/main_blue", "wait 1", "show",
			"tap achievement_start_yellow", "wait 1", "show", "tap tanchuang_yellowbutton", "wait 1",
			"tap achievement_start_yellow", "wait 1",
			"tap achv_type1_1/achievement_di", "wait 1", "tap achievement_start_yellow", "wait 1", "show");

		Assert.Contains("\"achv_bow_owned\":[\"i\",\"2\"]", play.Prefs());
		Assert.Contains("AchvBanner(Clone)/achievement_idle/achievement_Archery: Collector\n", After(output, "show", 1));
		Assert.Contains("main_achievements/main_new: active, sprite  on", output);

		string screen = After(output, "show", 2);
		Assert.Contains("screen: ak_AchievementState\n", screen);
		Assert.Contains("achievement_right/achievement_idle/achievement_Archery: Collector\n", screen);
		Assert.Contains("achievement_progress/achievement_num: 2/2\n", screen);
		Assert.Contains("achievement_receive/achievement_num: RECEIVE\n", screen);

		string claimed = After(output, "show", 3);
		Assert.Contains("screen: ak_CollectionDialog < ak_AchievementState\n", claimed);
		Assert.Contains("tanchuang_detail/tanchuang_num: x5\n", claimed);
		Assert.Contains("achievement_receive/achievement_num: RECEIVED\n", claimed);
		Assert.Single(Regex.Matches(output, "Achievement_Fin"));

		// Hunter (0 of 10 kills) is refused.
		string refused = After(output, "show", 4);
		Assert.Contains("screen: ak_AchievementState\n", refused);
		Assert.Contains("achievement_right/achievement_idle/achievement_Archery: Hunter\n", refused);
		Assert.Contains("achievement_progress/achievement_num: 0/10\n", refused);
		Assert.Equal(100 - 50 + 5, play.Item("item02"));
		Assert.Equal(1, play.Query("SELECT claimed FROM Achievements WHERE id = 'ach_bow'"));
		Assert.Equal(0, play.Query("SELECT claimed FROM Achievements WHERE id = 'ach_kill'"));
	}

	/// <summary>
	/// Both guards of stage 1 shot, then home. Clearing stage 1 starts the offer.
	/// </summary>
	static readonly string[] ClearStage1 =
	{
		"tap main_yellow", "wait 1", "tap level_bg", "tap level_start/level_yellow", "wait 2",
		"drag gaming_drag -3.569 2.422", "press gaming_act", "wait 1", "release gaming_act", "wait 2",
		"drag gaming_drag 7.138 0", "press gaming_act", "wait 1", "release gaming_act", "wait 30",
		"tap rate_laterbutton", "wait 1", "tap tanchuang_yellowbutton", "wait 30", "tap win_bluebutton", "wait 2",
	};

	[Fact]
	public void ClearingItsStageStartsTheOfferItsGiftButtonCountsDownAndItGoesWhenTheTimerRunsOut()
	{
		var play = new Play();
		// Home, the menu's upgrade hint is followed and the day's reward claimed: then the menu
		// shows the offer itself.
		string output = Run(play, ClearStage1.Concat(new[] { "show", "tap main_upgrade/main_blue", "wait 1", "tap level_back", "wait 1" })
			.Concat(Claim).Concat(new[] { "show", "tap LTO_close", "wait 1", "show" }).ToArray());

		Assert.Contains("Flurry: Level_Pass stage1", output);
		// The two kills (both headshots) and the cleared stage are counted.
		string saved = play.Prefs();
		Assert.Contains("\"achv_killed_total\":[\"i\",\"2\"]", saved);
		Assert.Contains("\"achv_headshot_total\":[\"i\",\"2\"]", saved);
		Assert.Contains("\"achv_cleared_stage\":[\"i\",\"1\"]", saved);
		Assert.Equal(1, play.Query("SELECT triggered FROM LtoInfo WHERE key = 'lto1'"));
		Assert.Matches(@"MenuPanel/main_gift/main_time: 2[34]:\d\d:\d\d\n", After(output, "show", 1));
		string offer = After(output, "show", 2);
		Assert.Contains("screen: ak_LtoState < ak_MenuState\n", offer);
		Assert.Contains("LTO_item/LTO_bowname: Recurve Bow\n", offer);
		Assert.Contains("LTO_item/LTO_num: x1000\n", offer);
		Assert.Contains("LTO_oldprise/LTO_num: NOT $9.99\n", offer);
		Assert.Contains("LTO_yellowbutton/LTO_just499: JUST $4.99\n", offer);
		Assert.Contains("LTO_50off/LTO_discount: 50%\n", offer);
		Assert.Matches(@"LTO_time/LTO_time: TIME LEFT: 2[34]:\d\d:\d\d\n", offer);
		Assert.Contains("screen: ak_MenuState\n", After(output, "show", 3));

		// The offer's timer keeps counting while the game is closed: once its end has passed, the
		// gift button is gone.
		string prefs = Path.Combine(play.Dir, "PlayerPrefs.json");
		string past = DateTime.UtcNow.AddSeconds(-1).Ticks.ToString();
		string text = Regex.Replace(File.ReadAllText(prefs), @"(TIMER_LTO_lto1\\u0022:\{\\u0022end\\u0022:\\u0022)\d+", "${1}" + past);
		Assert.Contains(past, text);
		File.WriteAllText(prefs, text);
		output = play.Run("wait 1", "show", "show main_gift");
		Assert.DoesNotContain("main_time", After(output, "show"));
		Assert.Contains("MenuPanel/main_gift: inactive", output);
		Assert.DoesNotContain("TIMER_LTO_lto1", File.ReadAllText(prefs));
	}
}
