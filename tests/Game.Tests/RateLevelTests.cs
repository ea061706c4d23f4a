using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// What follows a clear: the rate prompt after the first clear of the rate stage (stage1) and the
/// level-up dialog after a clear whose experience crosses a level (stage1's 60 takes LV.1 to
/// LV.2, whose prize is 5 gold).
/// </summary>
public class RateLevelTests
{
	static readonly string[] Shoot = { "wait 0.1", "press gaming_act", "wait 1", "release gaming_act", "wait 1" };
	// Two head shots clear stage1 (its two guards).
	static readonly string[] ClearStage1 = new[] { "drag gaming_drag -3.569 2.422" }.Concat(Shoot).Concat(new[] { "drag gaming_drag 7.138 0" }).Concat(Shoot)
		.Concat(new[] { "wait 2" }).ToArray();

	static string[] shows(string output)
	{
		return output.Split("> show").Skip(1).ToArray();
	}

	[Fact]
	public void U20_TheFirstClearOfTheRateStageAsksForARatingOnce()
	{
		var play = new Play();
		string output = EnemyTests.Stage(play, 1, ClearStage1, new[] { "show", "tap rate_ratebutton", "wait 1", "show" });
		string[] s = shows(output);
		Assert.Contains("screen: ak_RateState", s[0]);
		Assert.Contains("DoodlePlatform: Rate com.example.app", output);
		Assert.DoesNotContain("ak_RateState", s[1]);
		Assert.Equal("1", PlatformTests.Pref(play.Dir, "RATE"));
	}

	[Fact]
	public void U20_OnceRatedTheFirstClearAsksNothing()
	{
		var play = new Play();
		play.Run("quit");
		string prefs = Path.Combine(play.Dir, "PlayerPrefs.json");
		File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("\"RATE\":[\"i\",\"0\"]", "\"RATE\":[\"i\",\"1\"]"));
		string output = EnemyTests.Stage(play, 1, ClearStage1, new[] { "show" });
		Assert.Contains("screen: ak_LevelUpDialog < ak_CompleteState", shows(output)[0]);
		Assert.DoesNotContain("ak_RateState", output);
	}

	[Fact]
	public void U22_AClearThatCrossesALevelShowsTheLevelUpDialog()
	{
		var play = new Play();
		string[] s = shows(EnemyTests.Stage(play, 1, ClearStage1, new[] { "tap rate_laterbutton", "wait 1", "show", "tap tanchuang_yellowbutton", "wait 1", "show" }));
		Assert.Contains("screen: ak_LevelUpDialog < ak_CompleteState", s[0]);
		Assert.Contains("level_before: LV.1", s[0]);
		Assert.Contains("level_after: LV.2", s[0]);
		Assert.Contains("tanchuang_num: x5", s[0]);
		Assert.Contains("level_level: LV. 2", s[0]);
		Assert.Contains("level_goldnumber: 115", s[0]);
		Assert.Contains("screen: ak_CompleteState", s[1]);
	}

	[Fact]
	public void U22_AClearThatStaysWithinTheLevelShowsNoDialog()
	{
		var play = new Play();
		play.Run("quit");
		EnemyTests.Sql(play, "update ItemConfig set count = 60 where id = 'item03'");
		string[] s = shows(EnemyTests.Stage(play, 11, new[] { "drag gaming_drag 2.681 2.427" }, Shoot, new[] { "drag gaming_drag -5.362 0" }, Shoot, new[] { "wait 3", "show" }));
		Assert.Contains("screen: ak_CompleteState", s[0]);
		Assert.Contains("level_level: LV. 2", s[0]);
		Assert.DoesNotContain("ak_LevelUpDialog", s[0]);
	}
}
