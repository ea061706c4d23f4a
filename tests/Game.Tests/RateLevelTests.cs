using System.Linq;
using Xunit;

/// <summary>
/// A clear and what follows it: the saved stars and rewards, the rate prompt after the first clear
/// of the rate stage (stage1) and the level-up dialog after a clear whose experience crosses a
/// level.
/// </summary>
public class RateLevelTests
{
	// Two head shots clear stage1 (its two guards).
	static readonly string[] ClearStage1 = new[] { "drag gaming_drag -3.569 2.422" }.Concat(Play.Shoot).Concat(new[] { "drag gaming_drag 7.138 0" }).Concat(Play.Shoot)
		.Concat(new[] { "wait 2" }).ToArray();

	[Fact]
	public void AFirstClearSavesStarsPaysRewardsAsksForARatingOnceAndShowsTheLevelUp()
	{
		var play = new Play();
		play.Run("quit");
		play.Query("UPDATE ItemConfig SET count = 150 WHERE id = 'item03'");
		string output = EnemyTests.Stage(play, 1, ClearStage1, new[] { "show", "tap rate_ratebutton", "wait 1", "show", "tap tanchuang_yellowbutton", "wait 1", "show" });
		string[] s = Play.Shows(output);
		Assert.Contains("screen: ak_RateState", s[0]);
		Assert.Contains("play: Completed", s[0]);
		Assert.Contains("DoodlePlatform: Rate com.example.app", output);
		Assert.Equal("1", play.Pref("RATE"));
		// All three stars; the base rewards (100 bucks, 60 EXP: from 150, LV.2 to LV.3, whose prize is
		// 500 bucks and which unlocks the Recurve Bow) and the first full-star extra (10 gold).
		Assert.Contains("screen: ak_LevelUpDialog < ak_CompleteState", s[1]);
		Assert.Contains("level_before: LV.2", s[1]);
		Assert.Contains("level_after: LV.3", s[1]);
		Assert.Contains("tanchuang_num: x500", s[1]);
		Assert.Contains("level_level: LV. 3", s[1]);
		Assert.Contains("level_moeynumber: 1100", s[1]);
		Assert.Contains("level_goldnumber: 110", s[1]);
		Assert.Contains("screen: ak_CompleteState", s[2]);
		Assert.Equal(15, play.Query("SELECT star_completed FROM StageConfig WHERE id = 'stage1'"));
		Assert.Equal(110, play.Item("item02"));
		Assert.Equal(0, play.Query("SELECT locked FROM WeaponInfo WHERE id = 'P_weapon_06'"));
	}
}
