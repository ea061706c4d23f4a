using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The menu side, run from the player's start: boot, back key, menu, top bar, stage map, starting
/// a stage, the warning, energy and exit dialogs and the shop.
/// </summary>
public class MenuTests
{
	/// <summary>
	/// The hints of a player who has followed the menu's and the map's into stage 1 and seen the
	/// weapon screen's, which the menu tests are not about.
	/// </summary>
	internal static readonly string[] Hints = { "MenuFirstPlay", "StageMap1", "StageMap2", "UpgradeBowUp", "UpgradeSwitch", "UpgradeArrowUp" };

	/// <summary>
	/// From the start to the bare menu: the first ad comes 1.5 s after the menu (the menu's hint
	/// done), back closes it, back again the daily screen.
	/// </summary>
	internal static readonly string[] ToMenu = { "wait 1", "back", "back", "wait 1" };

	/// <summary>
	/// Claims the day's reward and leaves the daily screen: once the menu's hints are all done, the
	/// menu opens it again while a reward is pending.
	/// </summary>
	internal static readonly string[] Claim = { "tap 7days_day1/7days_daily", "wait 1", "tap tanchuang_yellowbutton", "wait 1", "tap 7days_close", "wait 1" };

	internal static string Run(Play play, params string[] commands)
	{
		play.Seen(Hints);
		return play.Run(ToMenu.Concat(commands).ToArray());
	}

	/// <summary>
	/// What one `show` printed: the part of the output after the command, up to the next one.
	/// </summary>
	internal static string After(string output, string command, int nth = 1)
	{
		int at = -1;
		for (int i = 0; i < nth; i++)
		{
			at = output.IndexOf("> " + command + "\n", at + 1, StringComparison.Ordinal);
			Assert.True(at >= 0, "no " + command);
		}
		int end = output.IndexOf("\n> ", at + 1, StringComparison.Ordinal);
		return end < 0 ? output.Substring(at) : output.Substring(at, end + 1 - at);
	}

	/// <summary>
	/// Main opens the screen its scene param names for one visit: the failed screen's UPGRADE opens
	/// the weapon screen, and HOME after a later stage opens the menu.
	/// </summary>
	[Fact]
	public void TheFailedScreensUpgradeOpensTheWeaponScreenAndHomeAfterTheNextStageTheMenu()
	{
		var play = new Play();
		string output = Run(play, "show LoadingPanel/loadingbar/fore",
			"tap main_yellow", "wait 1", "tap level_yellow", "wait 65", "tap win_greenbutton", "wait 2", "show",
			"tap level_back", "wait 1", "tap main_yellow", "wait 1", "tap level_yellow", "wait 63", "tap win_bluebutton", "wait 3", "show");

		// The loading screen is hidden with its bar filled.
		Assert.Contains("ak_LoadingState/LoadingPanel/loadingbar/fore: inactive, sprite  on fill 1", output);
		Assert.Contains("scene: Main\nscreen: ak_WeaponUpgradeState\n", After(output, "show", 1));
		Assert.Contains("scene: Main\nscreen: ak_MenuState\n", After(output, "show", 2));
	}

	/// <summary>
	/// Stage 1 cleared and an offer running: the upgrade tutorial's tap over the daily screen closes
	/// it, which shows the offer and locks the UI, and still opens the weapon screen under the offer;
	/// the user's tap on the weapon screen's upgrade is held while the lock is on.
	/// </summary>
	[Fact]
	public void TheUpgradeTutorialsTapOverTheDailyScreenOpensTheWeaponScreenWhileTheOfferLocksTheUI()
	{
		var play = new Play();
		play.Run("quit");
		play.Query("UPDATE StageConfig SET star_completed = 8 WHERE id = 'stage1'; UPDATE LtoInfo SET triggered = 1 WHERE key = 'lto1'");
		string timer = "{\"TIMER_LTO_lto1\":{\"end\":\"" + DateTime.UtcNow.AddDays(1).Ticks + "\",\"data\":\"stage1\"}}";
		File.WriteAllText(Path.Combine(play.Dir, "PlayerPrefs.json"), "{\"TimerManager_BgTimers\":[\"s\"," + JsonSerializer.Serialize(timer) + "]," + play.Prefs().Substring(1));
		string output = play.Run("wait 1", "show", "tap main_upgrade/main_blue", "wait 0.4", "show", "tap upgrade_start_green", "wait 1", "show");

		Assert.Contains("screen: ak_DailyState < ak_MenuState\n", After(output, "show", 1));
		Assert.Contains("screen: ak_WeaponUpgradeState\n", After(output, "show", 2));
		Assert.Contains("screen: ak_LtoState < ak_WeaponUpgradeState\n", After(output, "show", 3));
		Assert.DoesNotContain("Bow_Upgrade", output);
		Assert.Equal(1, play.Query("SELECT level FROM WeaponInfo WHERE id = 'P_weapon_05'"));
	}

	[Fact]
	public void BackLeadsEachScreenBackAndFromTheMenuToTheExitDialog()
	{
		var play = new Play();
		string output = Run(play,
			"tap main_yellow", "wait 1", "back", "wait 1", "show",
			"tap main_upgrade/main_blue", "wait 1", "back", "wait 1", "show",
			"tap level_gold", "wait 1", "back", "wait 1", "show",
			"back", "wait 1", "show",
			"tap exit_nobutton", "wait 1", "show");

		for (int i = 1; i <= 3; i++)
		{
			Assert.Contains("screen: ak_MenuState\n", After(output, "show", i));
		}
		Assert.Contains("screen: ak_ExitState < ak_MenuState\n", After(output, "show", 4));
		Assert.Contains("screen: ak_MenuState\n", After(output, "show", 5));
	}

	[Fact]
	public void MenuButtonsOpenTheirScreensAndMoreGamesIsVisited()
	{
		var play = new Play();
		string output = Run(play,
			"tap main_yellow", "wait 1", "show", "tap level_back", "wait 1",
			"tap main_achievements/main_blue", "wait 1", "show", "tap level_back", "wait 1",
			"tap main_upgrade/main_blue", "wait 1", "show", "tap level_back", "wait 1",
			"tap main_daily", "wait 1", "show", "back", "wait 1",
			"tap main_blue2", "wait 1", "show");

		Assert.Contains("screen: ak_StageMapState\n", After(output, "show", 1));
		Assert.Contains("screen: ak_AchievementState\n", After(output, "show", 2));
		Assert.Contains("screen: ak_WeaponUpgradeState\n", After(output, "show", 3));
		Assert.Contains("screen: ak_DailyState < ak_MenuState\n", After(output, "show", 4));
		Assert.Contains("DoodlePlatform: MoreGames", After(output, "tap main_blue2"));
		Assert.Contains("screen: ak_MenuState\n", After(output, "show", 5));
		Assert.Contains("\"MOREGAMES_VISITED\":[\"i\",\"1\"]", play.Prefs());
	}

	[Fact]
	public void TheMenuShowsItsBadgesOnEntryAndTheMoreGamesOneGoesOnceVisited()
	{
		var play = new Play();
		string output = Run(play, "show main_new", "tap main_blue2", "show main_new");
		string again = Run(play, "show main_new");

		string before = After(output, "show main_new");
		Assert.Contains("main_moregames/main_new: active, sprite  on", before);
		// Nothing is done on a new profile; the seed money covers an upgrade.
		Assert.Contains("main_achievements/main_new: active, sprite  off", before);
		Assert.Contains("main_upgrade/main_new: active, sprite  on", before);
		Assert.Contains("main_moregames/main_new: active, sprite  off", After(output, "show main_new", 2));
		Assert.Contains("main_moregames/main_new: active, sprite  off", After(again, "show main_new"));
	}

	[Fact]
	public void TheTopBarShowsTheItemsAndOpensSettingsAndTheShopTabsButNotEnergyWhenFull()
	{
		var play = new Play();
		string output = Run(play,
			"show", "show level_energy/energy_bg2",
			"tap level_energy", "wait 1", "show",
			"tap level_money", "wait 1", "show", "tap level_back", "wait 1",
			"tap level_gold", "wait 1", "show", "tap level_back", "wait 1",
			"tap main_setting", "wait 1", "show");

		string menu = After(output, "show");
		Assert.Contains("level_money/level_moeynumber: 500", menu);
		Assert.Contains("level_gold/level_goldnumber: 100", menu);
		Assert.Contains("level_level/level_level: LV. 1", menu);
		Assert.Contains("ak_MenuState/common_topbar/level_top/level_money/level_energy/energy_bg2: active, sprite  on fill 1", output);
		// Energy is full: the energy dialog does not open.
		Assert.Contains("screen: ak_MenuState\n", After(output, "show", 2));
		Assert.Contains("screen: ak_ShopState\n", After(output, "show", 3));
		Assert.Contains("shop_item1/shop_5000: 1000", After(output, "show", 3));
		Assert.Contains("shop_item1/shop_5000: 10\n", After(output, "show", 4));
		Assert.Contains("screen: ak_OptionState < ak_MenuState\n", After(output, "show", 5));
	}

	[Fact]
	public void TheStageMapShowsTheSelectedMissionItsStarsRewardsPowerAndTheLockedChapter()
	{
		var play = new Play();
		string output = Run(play, "tap main_yellow", "wait 1", "show", "show level_chapterSelect_after",
			"tap level_chapterSelect_after", "wait 1", "show", "show level_container/level_button1");

		string map = After(output, "show", 1);
		Assert.Contains("level_chapter99: CHAPTER1", map);
		Assert.Contains("level_allstar_num: x0", map);
		Assert.Contains("level_mission_title: 1-1 Training", map);
		Assert.Contains("level_info2: Finish with 50+ HP", map);
		Assert.Contains("level_numberm: x100", map);
		Assert.Contains("level_numbere: EXP x60", map);
		Assert.Contains("level_numberg: x10", map);
		Assert.Contains("level_powerNeeded/level_number: [7cd500]1[-]/1", map);
		Assert.Contains("level_start_label: START!", map);
		Assert.Contains("level_chapterSelect_after: active, sprite  on", output);

		string locked = After(output, "show", 2);
		Assert.Contains("level_chapter99: CHAPTER2", locked);
		Assert.Contains("lock_tip: UNLOCK UNTILL CHAPTER 1 \nCLEARED", locked);
		Assert.Contains("level_container/level_button1: inactive", output);

		// Stage 1 cleared with two stars: its card shows them, the chapter counts them, and the
		// map selects stage 2, whose power band is DANGER once the weapon screen set the power.
		play.Query("UPDATE StageConfig SET star_completed = 11 WHERE id = 'stage1'");
		// The menu's upgrade hint is followed; then the day's reward pops up and is claimed.
		string cleared = Run(play, new[] { "tap main_upgrade/main_blue", "wait 1", "tap level_back", "wait 1" }.Concat(Claim).Concat(new[] {
			"tap main_yellow", "wait 1", "show", "show level_bunnon/level_dangers",
			"tap level_chapterSelect_before", "wait 1", "show", "show level_button1/level_clear", "show level_star_level" }).ToArray());
		string second = After(cleared, "show", 1);
		Assert.Contains("level_mission_title: 2-1 Outpost", second);
		Assert.Contains("level_powerNeeded/level_number: [9c8c35]95[-]/96", second);
		Assert.Contains("level_bunnon/level_dangers: active", cleared);
		Assert.Contains("level_allstar_num: x2", After(cleared, "show", 2));
		Assert.Contains("level_container/level_button1/level_clear: active, sprite clear on", cleared);
		Assert.Equal(2, Regex.Matches(After(cleared, "show level_star_level"), "level_button1/level_level/level_star_level\\d/level_star_level: active").Count);
	}

	[Fact]
	public void StartSpendsTheStageEnergyAndLoadsPlayingSceneShortOfEnergyTheDialogOpens()
	{
		var play = new Play();
		string output = Run(play, "tap main_yellow", "wait 1", "tap level_yellow", "show");
		Assert.Contains("scene: PlayingScene\nscreen: ak_LoadingState\n", output);
		Assert.Equal(9, play.Item("item04"));
		Assert.Contains("TIMER_ENERGY", play.Prefs());

		play.Query("UPDATE ItemConfig SET count = 0 WHERE id = 'item04'");
		output = Run(play, "tap main_yellow", "wait 1", "tap level_yellow", "wait 1", "show");
		Assert.Contains("scene: Main\nscreen: ak_EnergyDialog < ak_StageMapState\n", output);
		Assert.Equal(0, play.Item("item04"));
	}

	[Fact]
	public void ThePowerWarningCancelsStartsOrLeadsToTheWeaponScreen()
	{
		var play = new Play();
		Run(play, "tap main_upgrade/main_blue", "wait 1");
		play.Query("UPDATE StageConfig SET star_completed = 8 WHERE id = 'stage1'");
		// Past the upgrade hint too: the day's reward, open at the start, is claimed first.
		play.Seen("UpgradeFirst");
		string output = play.Run(Claim.Concat(new[] { "tap main_yellow", "wait 1",
			"tap level_red", "wait 1", "show", "tap level3_cancel", "wait 1", "show",
			"tap level_red", "wait 1", "tap level3_upgrade", "wait 1", "show", "tap level_back", "wait 1",
			"tap main_yellow", "wait 1", "tap level_red", "wait 1", "tap level3_start", "show" }).ToArray());

		Assert.Contains("screen: ak_WarningDialog < ak_StageMapState\n", After(output, "show", 1));
		Assert.Contains("screen: ak_StageMapState\n", After(output, "show", 2));
		Assert.Contains("screen: ak_WeaponUpgradeState\n", After(output, "show", 3));
		Assert.Contains("scene: PlayingScene\n", After(output, "show", 4));
		// Stage 2 costs 2 energy.
		Assert.Equal(8, play.Item("item04"));
	}

	[Fact]
	public void TheEnergyDialogCountsDownAndRefillsWithGoldShortOfGoldTheShopOpensAndNothingIsSpent()
	{
		var play = new Play();
		Run(play, "tap main_yellow", "wait 1", "tap level_yellow", "wait 1");
		string output = Run(play, "tap level_energy", "wait 1", "show", "tap rate_ratebutton", "wait 1", "show");

		string dialog = After(output, "show", 1);
		Assert.Contains("screen: ak_EnergyDialog < ak_MenuState\n", dialog);
		Assert.Matches("EN_time: 0[56]:\\d\\d\n", dialog);
		Assert.Contains("EN_NUM:  [ffd200]09[-]/10", dialog);
		// One missing point at 2 gold each.
		Assert.Contains("rate_rate/rate_rate: 2\n", dialog);
		Assert.Contains("screen: ak_MenuState\n", After(output, "show", 2));
		Assert.Contains("level_goldnumber: 98", After(output, "show", 2));
		Assert.Equal(10, play.Item("item04"));
		Assert.Equal(98, play.Item("item02"));

		play.Query("UPDATE ItemConfig SET count = 5 WHERE id = 'item04'; UPDATE ItemConfig SET count = 9 WHERE id = 'item02'");
		output = Run(play, "tap level_energy", "wait 1", "show", "tap rate_ratebutton", "wait 1", "show");
		Assert.Contains("rate_rate/rate_rate: 10\n", After(output, "show", 1));
		// Energy is paid in gold, so the gold tab opens.
		Assert.Contains("screen: ak_ShopState\n", After(output, "show", 2));
		Assert.Contains("shop_item1/shop_5000: 10\n", After(output, "show", 2));
		Assert.Equal(5, play.Item("item04"));
		Assert.Equal(9, play.Item("item02"));
	}

	[Fact]
	public void TheShopTabsShowTheBucksAndGoldsRowsAndAnUnpaidPurchaseChangesNothing()
	{
		var play = new Play();
		string output = Run(play, "tap level_money", "wait 1", "show", "tap shop_item3/shop_di",
			"tap shop_gold_btn", "wait 1", "show", "tap shop_item2/shop_di", "wait 1", "show");

		string bucks = After(output, "show", 1);
		Assert.Contains("shop_item1/shop_199: $0.99\n", bucks);
		Assert.Contains("shop_item6/shop_5000: 80000\n", bucks);
		string golds = After(output, "show", 2);
		Assert.Contains("shop_item6/shop_199: $49.99\n", golds);
		Assert.Contains("shop_item6/shop_5000: 800\n", golds);
		// Bucks slot 3 is product 9, gold slot 2 product 1; billing answers unpaid.
		Assert.Contains("DoodlePlatform: Purchase 9 not paid", output);
		Assert.Contains("DoodlePlatform: Purchase 1 not paid", output);
		Assert.Contains("level_moeynumber: 500\n", After(output, "show", 3));
		Assert.Equal(500, play.Item("item01"));
		Assert.Equal(100, play.Item("item02"));
	}

	[Fact]
	public void TheExitDialogOpensMoreGamesAndStaysOrQuits()
	{
		var play = new Play();
		string output = Run(play, "back", "wait 1", "tap exit_moregame", "wait 1", "show",
			"back", "wait 1", "tap exit_yesbutton", "show");

		Assert.Contains("DoodlePlatform: MoreGames", After(output, "tap exit_moregame"));
		Assert.Contains("screen: ak_MenuState\n", After(output, "show"));
		// Yes quits: the commands after it are not read.
		Assert.DoesNotContain("> show", output.Substring(output.IndexOf("> tap exit_yesbutton", StringComparison.Ordinal)));
	}
}
