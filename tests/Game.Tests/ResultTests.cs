using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static MenuTests;

/// <summary>
/// The screens over a stage, played in the start: pause (offered from stage 2 on), the complete
/// screen and the failed screen. Stage 1 is cleared with the two head shots of StageTests.
/// </summary>
public class ResultTests
{
	static readonly string[] ClearStage1 = Play.Stage1.Concat(new[]
	{
		"drag gaming_drag -3.569 2.422", "wait 0.1", "press gaming_act", "wait 1", "release gaming_act", "wait 1",
		"drag gaming_drag 7.138 0", "wait 0.1", "press gaming_act", "wait 1", "release gaming_act", "wait 1",
		"wait 2", "tap rate_laterbutton", "wait 1",
	}).ToArray();

	/// <summary>
	/// Stage 1 cleared, its complete screen's next button, then stage 2 started (energy 10 - 1 - 2
	/// = 7); back closes the ad shown at its start.
	/// </summary>
	static readonly string[] Stage2 = StageTests.Stage2.Concat(new[] { "back", "wait 1" }).ToArray();

	static string playLine(string show)
	{
		return Regex.Match(show, "play: [^\n]*").Value;
	}

	[Fact]
	public void ThePauseButtonAndTheBackKeyPauseInStage2OnlyAndLeavingPauseResumes()
	{
		string output = new Play().Run(Stage2.Take(6).Concat(new[] { "tap gaming_setting", "wait 1", "show" })
			.Concat(Stage2.Skip(6)).Concat(new[]
			{
				"tap gaming_setting", "wait 1", "show", "back", "wait 1", "show",
				"back", "wait 1", "show", "tap resume", "wait 1", "show",
			}).ToArray());

		string stage1 = After(output, "show", 1);
		Assert.Contains("screen: ak_PlayingState\n", stage1);
		Assert.StartsWith("play: Playing", playLine(stage1));

		string paused = After(output, "show", 2);
		Assert.Contains("screen: ak_PauseState < ak_PlayingState\n", paused);
		Assert.StartsWith("play: Paused", playLine(paused));
		Assert.Contains("pause_mission/pause_mission2/pause_info2: Hit 50% of shots\n", paused);
		Assert.Contains("pause_energy/pause_energy_before: 7\n", paused);
		Assert.Contains("pause_energy/pause_energy_after: 5\n", paused);
		Assert.Contains("pause_restart/pause_energy_count: -2\n", paused);

		// Back leaves pause and unpauses; back again pauses; resume unpauses.
		Assert.Contains("screen: ak_PlayingState", After(output, "show", 3));
		Assert.StartsWith("play: Playing", playLine(After(output, "show", 3)));
		Assert.Contains("screen: ak_PauseState < ak_PlayingState\n", After(output, "show", 4));
		Assert.StartsWith("play: Paused", playLine(After(output, "show", 4)));
		Assert.Contains("screen: ak_PlayingState\n", After(output, "show", 5));
		Assert.StartsWith("play: Playing", playLine(After(output, "show", 5)));
	}

	[Fact]
	public void RestartPaysTheStageEnergyUntilItIsShortAndHomeLeavesForTheMenu()
	{
		var play = new Play();
		string[] restart = { "tap gaming_setting", "wait 1", "tap pause_yellowbutton", "wait 3" };
		string output = play.Run(Stage2.Concat(restart).Concat(restart).Concat(restart).Concat(restart)
			.Concat(new[] { "show", "show pause_restart/pause_mask", "tap pause_bluebutton", "wait 3", "show" }).ToArray());

		// 7 - 2 - 2 - 2 = 1: the fourth restart is refused behind its mask and the game stays paused.
		Assert.Equal(4, Regex.Matches(output, "Flurry: Level_Begin stage2").Count);
		string refused = After(output, "show", 1);
		Assert.Contains("screen: ak_PauseState < ak_PlayingState\n", refused);
		Assert.StartsWith("play: Paused", playLine(refused));
		Assert.Contains("pause_energy/pause_energy_before: 1\n", refused);
		Assert.Contains("pause_restart/pause_mask: active, sprite  on", output);
		Assert.Contains("scene: Main\nscreen: ak_MenuState\n", After(output, "show", 2));
		Assert.Equal(1, play.Item("item04"));
	}

	[Fact]
	public void TheCompleteScreenIgnoresTapsDuringItsRevealThenHomeLeavesForTheMenu()
	{
		string output = new Play().Run(ClearStage1.Concat(new[]
		{
			"tap win_bluebutton", "tap tanchuang_yellowbutton", "tap win_bluebutton", "wait 1", "show", "show win_win/win_home",
			"wait 12", "show win_win/win_home", "tap win_bluebutton", "wait 3", "show",
		}).ToArray());

		// Under the level-up dialog and during the reveal, home does nothing.
		string reveal = After(output, "show", 1);
		Assert.Contains("scene: PlayingScene\nscreen: ak_CompleteState\n", reveal);
		Assert.Contains("win_mission/win_mission3/win_mission: Finish within 120 s\n", reveal);
		Assert.Contains("win_win/win_home: inactive", After(output, "show win_win/win_home", 1));
		Assert.Contains("win_win/win_home: active", After(output, "show win_win/win_home", 2));
		Assert.Contains("scene: Main\nscreen: ak_MenuState\n", After(output, "show", 2));
	}

	/// <summary>
	/// A player who has answered the rate prompt (RATE saved) gets ads: the complete screen shows
	/// its ad once its reveal is over, though game time stands still there.
	/// </summary>
	[Fact]
	public void TheCompleteScreenShowsItsAdAfterTheReveal()
	{
		var play = new Play();
		play.Run("quit");
		string prefs = Path.Combine(play.Dir, "PlayerPrefs.json");
		File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("\"RATE\":[\"i\",\"0\"]", "\"RATE\":[\"i\",\"1\"]"));
		string output = play.Run(ClearStage1.Take(18).Concat(new[] { "wait 6", "show" }).ToArray());
		Assert.Contains("DoodlePlatform: ShowAds", After(output, "wait 6"));
		Assert.Contains("screen: ak_LevelUpDialog < ak_CompleteState\n", After(output, "show"));
	}

	[Fact]
	public void RetryShortOfEnergyOpensTheEnergyDialogAndSpendsNothingThenHomeLeavesForTheMenu()
	{
		var play = new Play();
		play.Run(ToMenu);
		// One point left: stage 1 takes it, so the retry is short.
		play.Query("UPDATE ItemConfig SET count = 1 WHERE id = 'item04'");
		string output = Run(play, "tap main_yellow", "wait 1", "tap level_yellow", "wait 63", "show",
			"tap win_yellowbutton", "wait 1", "show", "tap rate_close", "wait 1", "tap win_bluebutton", "wait 3", "show");

		string failed = After(output, "show", 1);
		Assert.Contains("screen: ak_FailedState\n", failed);
		Assert.Contains("win_tryagain/win_energy_cost: -1\n", failed);
		string dialog = After(output, "show", 2);
		Assert.Contains("screen: ak_EnergyDialog < ak_FailedState\n", dialog);
		Assert.Contains("EN_NUM:  [ffd200]00[-]/10\n", dialog);
		Assert.DoesNotContain("Level_Restart", output);
		Assert.Contains("scene: Main\nscreen: ak_MenuState\n", After(output, "show", 3));
		Assert.Equal(0, play.Item("item04"));
	}
}
