using System.Text.RegularExpressions;
using Xunit;
using static MenuTests;

/// <summary>
/// The weapon screen, run from the player's start: tabs, selection and the power preview,
/// upgrading an arrow and a bow, buying and equipping a bow.
/// </summary>
public class WeaponTests
{
	const string Screen = "tap main_upgrade/main_blue";

	static string card(int index, bool bow)
	{
		return "tap upgrade_btn" + (bow && index > 0 ? index.ToString("D2") : index.ToString()) + "/upgrade_bowblue/upgrade_bow1_bg";
	}

	[Fact]
	public void TabsAndCardsShowEachWeaponAndThePowerItWouldGiveWithoutChangingData()
	{
		var play = new Play();
		string output = Run(play, Screen, "wait 1", "show",
			card(1, true), "wait 1", "show",
			"tap upgrade_arrow/upgrade_bow_blue_bg", "wait 1", "show",
			card(2, false), "wait 1", "show");

		// The equipped Hunter Bow: power 10 x 1.0 x (0.5x10 + 0.2x10 + 0.2x10 + 0.05x10) = 95, its
		// next level 104.
		string bow = After(output, "show", 1);
		Assert.Contains("screen: ak_WeaponUpgradeState\n", bow);
		Assert.Contains("upgrade_title/upgrade_number: 95\n", bow);
		Assert.Contains("upgrade_title/upgrade_number_add: +9\n", bow);
		Assert.Contains("upgrade_title/upgrade_level: LV. 1/2\n", bow);
		Assert.Contains("upgrade_blue/upgrade_equip: EQUIPED\n", bow);
		// The locked Recurve Bow: the power with it equipped, and its price.
		string recurve = After(output, "show", 2);
		Assert.Contains("upgrade_change_equiped/upgrade_number2: 114\n", recurve);
		Assert.Contains("upgrade_start/upgrade_unlock: LV.3 TO UNLOCK\n", recurve);
		Assert.Contains("upgrade_start/upgrade_start/upgrade_num: 50\n", recurve);
		Assert.DoesNotContain("upgrade_equip", recurve);
		// The arrow tab: four cards, the first arrow selected with its next-level gain.
		string arrows = After(output, "show", 3);
		Assert.Contains("arrow_buttons/Grid/upgrade_btn3/upgrade_bowname: Piercing Arrow\n", arrows);
		Assert.Contains("arrowUpgrade_right/arrowUpgrade_title: Normal Arrow\n", arrows);
		Assert.Contains("upgrade_title/upgrade_number_add: +10\n", arrows);
		Assert.Contains("upgrade_right/upgrade_upgrade/upgrade_num: 100\n", arrows);
		string split = After(output, "show", 4);
		Assert.Contains("arrowUpgrade_right/arrowUpgrade_title: Split Arrow\n", split);
		Assert.Contains("upgrade_speed/upgrade_speed: TARGET\n", split);
		Assert.Contains("upgrade_title/upgrade_number_add: +4\n", split);

		Assert.Contains("\"player_power\":[\"i\",\"95\"]", play.Prefs());
		Assert.Equal(500, play.Item("item01"));
		Assert.Equal(100, play.Item("item02"));
		Assert.Equal(6, play.Query("SELECT SUM(level) FROM WeaponInfo"));
		Assert.Equal(1, play.Query("SELECT COUNT(*) FROM WeaponInfo WHERE locked = 1"));
	}

	[Fact]
	public void UpgradesRaiseLevelAndPowerForTheirPriceNothingAtMaxLevelAndShortOfMoneyTheShop()
	{
		var play = new Play();
		// 500 bucks: the bow (150, then at its max level 2 nothing) and three arrows (100 each)
		// leave 50, short of the fourth.
		string output = Run(play, Screen, "wait 1", "tap upgrade_start_green", "wait 1", "show", "tap upgrade_start_green", "wait 1",
			"tap upgrade_arrow/upgrade_bow_blue_bg", "wait 1", "tap upgrade_start_green", "wait 1", "show",
			card(1, false), "tap upgrade_start_green", card(2, false), "tap upgrade_start_green",
			card(3, false), "wait 1", "show", "tap upgrade_start_green", "wait 1", "show");

		string bow = After(output, "show", 1);
		Assert.Contains("upgrade_title/upgrade_number: 104\n", bow);
		Assert.Contains("upgrade_title/upgrade_level: LV. 2/2\n", bow);
		Assert.Contains("level_money/level_moeynumber: 350\n", bow);
		Assert.Single(Regex.Matches(output, "Flurry: Bow_Upgrade"));
		// 10 x 1.1 x (0.5x12 + 0.2x10 + 0.2x10 + 0.05x10) = 115.5
		string arrow = After(output, "show", 2);
		Assert.Contains("upgrade_title/upgrade_number: 115\n", arrow);
		Assert.Contains("level_money/level_moeynumber: 250\n", arrow);
		Assert.Contains("screen: ak_WeaponUpgradeState\n", After(output, "show", 3));
		Assert.Contains("screen: ak_ShopState\n", After(output, "show", 4));
		Assert.Equal(2, play.Query("SELECT level FROM WeaponInfo WHERE id = 'P_weapon_05'"));
		Assert.Equal(2, play.Query("SELECT level FROM WeaponInfo WHERE id = 'P_weapon_01'"));
		Assert.Equal(1, play.Query("SELECT level FROM WeaponInfo WHERE id = 'P_weapon_04'"));
		Assert.Equal(50, play.Item("item01"));
	}

	[Fact]
	public void BuyingABowSpendsItsPriceUnlocksAndEquipsItOnceAndEquipSwitchesBack()
	{
		var play = new Play();
		// The upgrade part is hidden on the locked bow, the buy part once it is bought: their
		// buttons take no tap.
		string output = Run(play, Screen, "wait 1", card(1, true), "wait 1", "tap upgrade_start_green", "tap upgrade_start_yellow", "wait 1", "show",
			"tap upgrade_start/upgrade_start_yellow");
		Assert.Contains("error: upgrade_start_green is hidden\n", output);
		Assert.Contains("error: upgrade_start/upgrade_start_yellow is hidden\n", output);
		Assert.Equal(1, play.Query("SELECT level FROM WeaponInfo WHERE id = 'P_weapon_06'"));
		Assert.Equal(50, play.Item("item02"));
		Assert.Equal(1, play.Item("P_weapon_06"));
		Assert.Equal(0, play.Query("SELECT locked FROM WeaponInfo WHERE id = 'P_weapon_06'"));
		Assert.Equal(1, play.Query("SELECT COUNT(*) FROM WeaponInfo WHERE equipped = 1 AND id = 'P_weapon_06'"));
		Assert.Equal(1, play.Query("SELECT COUNT(*) FROM WeaponInfo WHERE equipped = 1"));
		Assert.Contains("\"player_equiped_bow\":[\"s\",\"P_weapon_06\"]", play.Prefs());
		string bought = After(output, "show");
		Assert.Contains("upgrade_title/upgrade_number: 114\n", bought);
		Assert.Contains("upgrade_blue/upgrade_equip: EQUIPED\n", bought);

		output = Run(play, Screen, "wait 1", card(0, true), "wait 1", "tap upgrade_blue", "wait 1", "show");
		Assert.Equal(1, play.Query("SELECT COUNT(*) FROM WeaponInfo WHERE equipped = 1 AND id = 'P_weapon_05'"));
		Assert.Equal(1, play.Query("SELECT COUNT(*) FROM WeaponInfo WHERE equipped = 1"));
		Assert.Contains("\"player_equiped_bow\":[\"s\",\"P_weapon_05\"]", play.Prefs());
		Assert.Contains("upgrade_title/upgrade_number: 95\n", After(output, "show"));
		Assert.Equal(50, play.Item("item02"));
	}

	[Fact]
	public void DraggingThePreviewTurnsTheModel()
	{
		// 30 pixels at 160 dpi, 30 degrees an inch.
		string output = Run(new Play(), Screen, "wait 1", "drag bowArrowTexture 30 0", "show BowPivot");
		Assert.Contains("BowPivot: active, turned 0 5.6 0\n", After(output, "show BowPivot"));
	}
}
