using System.Linq;
using Xunit;

public class TutorialTests
{
	[Fact]
	public void TheNewPlayerChainLeadsFromTheMenuIntoTheFirstStageAndIsSkippedNextTime()
	{
		var play = new Play();
		// The menu's mission button is copied above the mask; its tap ends the step and opens the map.
		string[] s = Play.Shows(play.Run("show main_mission", "tap main_mission/main_yellow", "wait 1", "show", "tap level_bg", "wait 1", "show",
			"tap level_start/level_yellow", "show", "wait 3", "show"));
		Assert.Contains("TutorialPanel(Clone)/main_mission: active", s[0]);
		Assert.Equal("1", play.Pref("T_MenuFirstPlay"));
		// The stage map: the first card is copied onto the tutorial panel with its hint.
		Assert.Contains("screen: ak_StageMapState", s[1]);
		Assert.Contains("TutorialPanel(Clone)/tutorial_dialog/tutorial_dialog_label: [ff0000]Tap[-] to select a Mission", s[1]);
		Assert.Contains("TutorialPanel(Clone)/level_button1/level_title: Training", s[1]);
		Assert.Contains("TutorialPanel(Clone)/tutorial_dialog/tutorial_dialog_label: [ff0000]Tap[-] to start", s[2]);
		Assert.Contains("TutorialPanel(Clone)/level_start/level_start_label: START!", s[2]);
		Assert.Equal("1", play.Pref("T_StageMap1"));
		// The start button's tap is passed on: the stage starts and takes its energy; a show while
		// it loads leaves it be.
		Assert.Contains("scene: PlayingScene\nscreen: ak_LoadingState\n", s[3]);
		Assert.Contains("play: Playing, wave 0", s[4]);
		Assert.DoesNotContain("TutorialPanel", s[4]);
		Assert.Equal(9, play.Item("item04"));
		Assert.Equal("1", play.Pref("T_StageMap2"));

		// Stage 1 is still not cleared, but each step is done: no hint, the taps reach the screens.
		string second = play.Run("wait 2", "back", "back", "wait 1", "tap main_yellow", "wait 1", "show");
		Assert.DoesNotContain("TutorialPanel", second);
		Assert.Contains("screen: ak_StageMapState", second);
	}

	[Fact]
	public void TheUpgradeChainUpgradesTheBowAndTheArrowOnceTheFirstStageIsCleared()
	{
		var play = new Play();
		play.Run("quit");
		play.Query("UPDATE StageConfig SET star_completed = 8 WHERE id = 'stage1'");

		string first = play.Run("show main_upgrade", "tap main_upgrade/main_blue", "wait 1", "show", "tap upgrade_upgrade/upgrade_start_green", "wait 1", "show", "tap upgrade_arrow/upgrade_bow_blue_bg", "wait 1", "show", "tap upgrade_upgrade/upgrade_start_green", "wait 1");
		string[] steps = first.Split("> ");
		Assert.Contains("TutorialPanel(Clone)/main_upgrade: active", steps[1]);
		Assert.Contains("screen: ak_WeaponUpgradeState", steps[4]);
		Assert.Contains("tutorial_dialog_label: Tap to [ff0000]UPGRADE[-] the bow", steps[4]);
		Assert.Contains("TutorialPanel(Clone)/upgrade_upgrade/upgrade_num: 150", steps[4]);
		// The bow upgrade is passed on; the step ends 0.7 s later and the arrow tab is shown.
		Assert.Contains("Flurry: Bow_Upgrade P_weapon_05", steps[5]);
		Assert.Contains("tutorial_dialog_label: [ff0000]Tap[-] to view arrow", steps[7]);
		Assert.Contains("tutorial_dialog_label: Tap to [ff0000]UPGRADE[-] the arrow", steps[10]);
		Assert.Contains("Flurry: Arrow_Upgrade P_weapon_01", steps[11]);
		Assert.DoesNotContain("T_MenuFirstPlay", play.Prefs());
		foreach (string step in new[] { "UpgradeFirst", "UpgradeBowUp", "UpgradeSwitch", "UpgradeArrowUp" })
		{
			Assert.Equal("1", play.Pref("T_" + step));
		}
		Assert.Equal(500 - 150 - 100, play.Item("item01"));
		Assert.Equal(2L, play.Query("SELECT level FROM WeaponInfo WHERE id = 'P_weapon_05'"));
		Assert.Equal(2L, play.Query("SELECT level FROM WeaponInfo WHERE id = 'P_weapon_01'"));

		string second = play.Run("wait 2", "show");
		Assert.DoesNotContain("TutorialPanel", second);
	}

	[Fact]
	public void ShootingBasicsDragThenHoldAndShootThenKillTheOthersAndAreSkippedNextTime()
	{
		var play = new Play();
		string first = EnemyTests.Stage(play, 3, new[] { "show",
			"drag gaming_drag -3.569 2.422", "wait 3", "show", "show TutorialPanel(Clone)/gaming_act",
			"press gaming_act", "wait 1", "release gaming_act", "wait 1", "show", "wait 4" });
		string[] s = Play.Shows(first);
		// The wave waits while the drag hint is up; only the drag turns the camera.
		Assert.Contains("tutorial_dialog_label: [ff0000]Drag[-] to look around", s[0]);
		Assert.Contains("play: Waiting, wave 0", s[0]);
		// The reticle resting on a guard pauses play and copies the shoot button onto the tutorial
		// panel, before any press.
		Assert.Contains("tutorial_dialog_label: [ff0000]Hold[-] to aim", s[1]);
		Assert.Contains("play: Paused, wave 0", s[1]);
		Assert.Contains("TutorialPanel(Clone)/gaming_act: active", s[2]);
		// The release shoots while paused; the shot resumes play and the last hint follows.
		Assert.Contains("play: Playing, wave 0, hp 100/100, arrow NormalShot, shots 1", s[3]);
		Assert.Contains("tutorial_dialog_label: Now kill the [ff0000]other enemies[-]", s[3]);
		foreach (string step in new[] { "GameplayDrag", "GameplayShoot", "GameplayKillOthers" })
		{
			Assert.Equal("1", play.Pref("T_" + step));
		}

		string second = play.Run(EnemyTests.Next.Append("show").ToArray());
		Assert.DoesNotContain("TutorialPanel", second);
		Assert.Contains("play: Playing, wave 0", second);
	}

	[Fact]
	public void TheRpgHintPausesTheThirdWaveUntilTheDefendButtonIsTapped()
	{
		var play = new Play();
		play.Seen("GameplayDrag", "GameplayShoot", "GameplayKillOthers");
		// A head shot for each guard of waves 0 and 1.
		string output = EnemyTests.Stage(play, 3, new[] {
			"drag gaming_drag -3.569 2.422", "wait 0.1", "press gaming_act", "wait 1", "release gaming_act", "wait 1",
			"drag gaming_drag 7.138 0", "wait 0.1", "press gaming_act", "wait 1", "release gaming_act", "wait 4",
			"drag gaming_drag 0 2.434", "wait 0.1", "press gaming_act", "wait 1", "release gaming_act", "wait 4",
			"show", "tap gaming_ack_icon", "wait 0.5", "show", "wait 1", "show Missile", "show", "wait 1", "show Missile", "show" });
		string[] s = Play.Shows(output);
		Assert.Contains("tutorial_dialog_label: [ff0000]Tap[-] to avoid RPG damage", s[0]);
		Assert.Contains("TutorialPanel(Clone)/gaming_ack/gaming_ack_num", s[0]);
		Assert.Contains("play: Paused, wave 2", s[0]);
		Assert.Contains("RPG(Clone): hp 20/20, up", Play.Enemy(s[0], "rpg2"));
		// The tap ends the hint, resumes play and reaches the defend skill.
		Assert.Contains("play: Playing, wave 2", s[1]);
		Assert.Contains(", defending", s[1]);
		Assert.DoesNotContain("TutorialPanel", s[1]);
		// The RPG's missile flies while the player crouches, then lands (back in the pool) and
		// misses.
		Assert.Contains("Missile: active", s[2]);
		Assert.Contains(", defending", s[3]);
		Assert.Contains("ObjectPool(Clone)/Missile: inactive", s[4]);
		Assert.Contains("play: Playing, wave 2, hp 100/100", s[5]);
		Assert.Equal("1", play.Pref("T_GameplayRpg"));
	}

	[Fact]
	public void TheExplosiveArrowSlowMotionAndSilentHintsPointAtTheirButtonsAndAreSkippedNextTime()
	{
		var play = new Play();
		string explo = EnemyTests.Stage(play, 4, new[] { "show",
			"tap gaming_specialArrow_icon/gaming_di2", "show", "press gaming_act", "wait 1", "release gaming_act", "wait 1", "show" });
		string[] s = Play.Shows(explo);
		Assert.Contains("tutorial_dialog_label: [ff0000]Tap[-] to pick the explosive arrow", s[0]);
		Assert.Contains("play: Paused", s[0]);
		// The copied arrow button picks the explosive arrow; the next hint waits for its shot.
		Assert.Contains("tutorial_dialog_label: [ff0000]Hold[-] to aim, release to fire", s[1]);
		Assert.Contains("play: Waiting, wave 0, hp 100/100, arrow ExplosiveShot", s[1]);
		Assert.Contains("play: Playing, wave 0, hp 100/100, arrow NormalShot, shots 1", s[2]);
		Assert.Equal("1", play.Pref("T_GameplayExploShoot"));

		EnemyTests.ClearBefore(play, 5);
		s = Play.Shows(play.Run(EnemyTests.Next.Concat(new[] { "show", "tap gaming_ack_icon", "wait 0.1", "show" }).ToArray()));
		Assert.Contains("tutorial_dialog_label: [ff0000]Tap[-] to hold your breath and slow down time", s[0]);
		Assert.Contains("TutorialPanel(Clone)/gaming_ack/gaming_ack_num: x2", s[0]);
		Assert.Contains("play: Paused", s[0]);
		Assert.Contains("PlayingPanel/gaming_ack/gaming_ack_num: x1", s[1]);
		Assert.Contains("play: Playing", s[1]);
		Assert.Equal("1", play.Pref("T_GameplayBreathing"));

		EnemyTests.ClearBefore(play, 6);
		s = Play.Shows(play.Run(EnemyTests.Next.Concat(new[] { "show", "show silentTips(Clone)", "wait 4", "show" }).ToArray()));
		Assert.Contains("tutorial_dialog_label: Take down All Enemies [ff0000]Undetected[-]!", s[0]);
		Assert.Contains("play: Paused", s[0]);
		Assert.Contains("TutorialPanel(Clone)/silentTips(Clone): active", s[1]);
		// Four seconds on, though play is paused, the hint goes and play resumes.
		Assert.Contains("play: Playing", s[2]);
		Assert.DoesNotContain("TutorialPanel", s[2]);
		Assert.Equal("1", play.Pref("T_GameplaySilentKill"));

		string again = play.Run(EnemyTests.Next.Append("show").ToArray());
		Assert.DoesNotContain("TutorialPanel", again);
		Assert.Contains("play: Playing", again);
	}
}
