using Microsoft.Data.Sqlite;
using System.IO;
using Xunit;

public class TutorialTests
{
	[Fact]
	public void TheNewPlayerChainLeadsFromTheMenuIntoTheFirstStageAndIsSkippedNextTime()
	{
		var play = new Play();
		string first = play.Run("tap main_mission/main_yellow", "wait 1", "show", "tap level_bg", "wait 1", "show", "tap level_start/level_yellow", "wait 1");
		string[] steps = first.Split("> ");
		Assert.Contains("Tutorial start: T_MenuFirstPlay", steps[0]);
		Assert.Contains("Tutorial end: T_MenuFirstPlay", steps[1]);
		// The stage map: the first card is copied onto the tutorial panel with its hint.
		Assert.Contains("screen: ak_StageMapState", steps[3]);
		Assert.Contains("TutorialPanel(Clone)/tutorial_dialog/tutorial_dialog_label: [ff0000]Tap[-] to select a Mission", steps[3]);
		Assert.Contains("TutorialPanel(Clone)/level_button1/level_title: Training", steps[3]);
		Assert.Contains("Tutorial end: T_StageMap1", steps[4]);
		Assert.Contains("TutorialPanel(Clone)/tutorial_dialog/tutorial_dialog_label: [ff0000]Tap[-] to start", steps[6]);
		Assert.Contains("TutorialPanel(Clone)/level_start/level_start_label: START!", steps[6]);
		// The start button's tap is passed on: the stage starts and takes its energy.
		Assert.Contains("Tutorial end: T_StageMap2", steps[7]);
		Assert.Equal(9, PlatformTests.Item(play.Dir, "item04"));
		Assert.Equal("1", PlatformTests.Pref(play.Dir, "T_StageMap2"));

		// Stage 1 is still not cleared, but each step is done: no hint, the taps reach the screens.
		string second = play.Run("wait 2", "back", "back", "wait 1", "tap main_yellow", "wait 1", "show");
		Assert.DoesNotContain("Tutorial start", second);
		Assert.DoesNotContain("TutorialPanel", second);
		Assert.Contains("screen: ak_StageMapState", second);
	}

	[Fact]
	public void TheUpgradeChainUpgradesTheBowAndTheArrowOnceTheFirstStageIsCleared()
	{
		var play = new Play();
		play.Run("quit");
		using (var db = new SqliteConnection("Data Source=" + Path.Combine(play.Dir, "game.db")))
		{
			db.Open();
			using (SqliteCommand command = db.CreateCommand())
			{
				command.CommandText = "UPDATE StageConfig SET star_completed = 8 WHERE id = 'stage1'";
				command.ExecuteNonQuery();
			}
		}

		string first = play.Run("tap main_upgrade/main_blue", "wait 1", "show", "tap upgrade_upgrade/upgrade_start_green", "wait 1", "show", "tap upgrade_arrow/upgrade_bow_blue_bg", "wait 1", "show", "tap upgrade_upgrade/upgrade_start_green", "wait 1");
		string[] steps = first.Split("> ");
		Assert.Contains("Tutorial start: T_UpgradeFirst", steps[0]);
		Assert.DoesNotContain("T_MenuFirstPlay", steps[0]);
		Assert.Contains("Tutorial end: T_UpgradeFirst", steps[1]);
		Assert.Contains("screen: ak_WeaponUpgradeState", steps[3]);
		Assert.Contains("tutorial_dialog_label: Tap to [ff0000]UPGRADE[-] the bow", steps[3]);
		Assert.Contains("TutorialPanel(Clone)/upgrade_upgrade/upgrade_num: 150", steps[3]);
		// The bow upgrade is passed on; the step ends 0.7 s later and the arrow tab is shown.
		Assert.Contains("Flurry: Bow_Upgrade P_weapon_05", steps[4]);
		Assert.Contains("Tutorial end: T_UpgradeBowUp", steps[5]);
		Assert.Contains("tutorial_dialog_label: [ff0000]Tap[-] to view arrow", steps[6]);
		Assert.Contains("Tutorial end: T_UpgradeSwitch", steps[7]);
		Assert.Contains("tutorial_dialog_label: Tap to [ff0000]UPGRADE[-] the arrow", steps[9]);
		Assert.Contains("Tutorial end: T_UpgradeArrowUp", steps[10]);
		Assert.Contains("Flurry: Arrow_Upgrade P_weapon_01", steps[10]);
		Assert.Equal(500 - 150 - 100, PlatformTests.Item(play.Dir, "item01"));
		Assert.Equal(2L, PlatformTests.Query(play.Dir, "SELECT level FROM WeaponInfo WHERE id = 'P_weapon_05'"));
		Assert.Equal(2L, PlatformTests.Query(play.Dir, "SELECT level FROM WeaponInfo WHERE id = 'P_weapon_01'"));

		string second = play.Run("wait 2", "show");
		Assert.DoesNotContain("Tutorial start", second);
		Assert.DoesNotContain("TutorialPanel", second);
	}
}
