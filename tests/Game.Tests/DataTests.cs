using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>
/// The game database and the energy timer, run from the player's start.
/// </summary>
public class DataTests
{
	static JsonNode Timers(Play play)
	{
		JsonNode prefs = JsonNode.Parse(play.Prefs());
		JsonNode saved = prefs["TimerManager_BgTimers"];
		return saved == null ? new JsonObject() : JsonNode.Parse((string)saved[1]);
	}

	/// <summary>
	/// Moves the saved energy timer's end into the past, as if the game had been closed for its
	/// six minutes.
	/// </summary>
	static void RunOutEnergyTimer(Play play)
	{
		string path = Path.Combine(play.Dir, "PlayerPrefs.json");
		JsonNode prefs = JsonNode.Parse(File.ReadAllText(path));
		JsonNode timers = JsonNode.Parse((string)prefs["TimerManager_BgTimers"][1]);
		timers["TIMER_ENERGY"]["end"] = DateTime.UtcNow.AddSeconds(-1).Ticks.ToString();
		prefs["TimerManager_BgTimers"][1] = timers.ToJsonString();
		File.WriteAllText(path, prefs.ToJsonString());
	}

	[Fact]
	public void TheDatabaseIsSeededOnceAndItsStagesAndBowsSetTheCounters()
	{
		var play = new Play();
		MenuTests.Run(play);
		Assert.Equal(500, play.Item("item01"));
		Assert.Equal(10, play.Item("item04"));
		string prefs = play.Prefs();
		Assert.Contains("\"player_equiped_bow\":[\"s\",\"P_weapon_05\"]", prefs);
		Assert.Contains("\"achv_bow_owned\":[\"i\",\"1\"]", prefs);
		Assert.Contains("\"achv_cleared_stage\":[\"i\",\"0\"]", prefs);

		// A second start keeps the saved rows (no reseed) and counts the cleared stage.
		play.Query("UPDATE StageConfig SET star_completed = 8 WHERE id = 'stage1'; UPDATE ItemConfig SET count = 7 WHERE id = 'item01'");
		string output = MenuTests.Run(play, "show");
		Assert.Contains("level_moeynumber: 7\n", output);
		Assert.Contains("\"achv_cleared_stage\":[\"i\",\"1\"]", play.Prefs());
	}

	[Fact]
	public void EnergySpentStartsTheTimerEachFiringGivesOnePointBackAndRestartsItBelowTheLimit()
	{
		var play = new Play();
		MenuTests.Run(play, "tap main_yellow", "wait 1", "tap level_yellow");
		Assert.Equal(9, play.Item("item04"));
		Assert.NotNull(Timers(play)["TIMER_ENERGY"]);

		// Run out while closed, with energy well below the limit: one point back, a new timer.
		play.Query("UPDATE ItemConfig SET count = 5 WHERE id = 'item04'");
		RunOutEnergyTimer(play);
		MenuTests.Run(play, "wait 1");
		Assert.Equal(6, play.Item("item04"));
		long end = long.Parse((string)Timers(play)["TIMER_ENERGY"]["end"]);
		Assert.True(end > DateTime.UtcNow.AddMinutes(5).Ticks);

		// The point that reaches the limit starts no new timer.
		play.Query("UPDATE ItemConfig SET count = 9 WHERE id = 'item04'");
		RunOutEnergyTimer(play);
		MenuTests.Run(play, "wait 1");
		Assert.Equal(10, play.Item("item04"));
		Assert.Null(Timers(play)["TIMER_ENERGY"]);
	}
}
