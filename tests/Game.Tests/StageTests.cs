using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Stage jobs and the damage rules, played in the start by typed input: stage1 (two guards 20 m
/// ahead, e1 left and e2 right, a 60 s countdown) and stage2 (a guard ahead and one behind, then a
/// gunner further on). The drags are the ones `show` prints for each enemy's body and head.
/// </summary>
public class StageTests
{
	static readonly string[] HeadE1 = { "drag gaming_drag -3.569 2.422" };
	static readonly string[] HeadE2From1 = { "drag gaming_drag 7.138 0" };
	static readonly string[] BodyE1 = { "drag gaming_drag -3.569 -0.285" };
	// Clears stage1 with two head shots, leaves the complete screen for the map (stage2 selected)
	// and starts stage2.
	internal static readonly string[] Stage2 = Play.Stage1.Concat(HeadE1).Concat(Play.Shoot).Concat(HeadE2From1).Concat(Play.Shoot)
		.Concat(new[] { "wait 2", "tap rate_laterbutton", "wait 1", "tap tanchuang_yellowbutton", "wait 12", "tap win_yellowbutton", "wait 3" }).Concat(Play.Stage2).ToArray();

	static string[] cmds(params IEnumerable<string>[] parts)
	{
		return parts.SelectMany(p => p).ToArray();
	}

	/// <summary>The `show` blocks printed, in order.</summary>
	[Fact]
	public void StartingAStageBuildsItsLevelAndOpensThePlayingHud()
	{
		string show = Play.Shows(new Play().Run(cmds(Play.Stage1, new[] { "show" })))[0];
		Assert.Contains("scene: PlayingScene", show);
		Assert.Contains("screen: ak_PlayingState", show);
		Assert.Contains("gaming_mission: Take out both guards", show);
		Assert.Contains("play: Playing, wave 0, hp 100/100, arrow NormalShot", show);
		Assert.Contains("hp 20/20, up", Play.Enemy(show, "e1"));
		Assert.Contains("hp 20/20, up", Play.Enemy(show, "e2"));
	}

	[Fact]
	public void DraggingAimsTheReticleAtTheEnemyAndItsHeadShowsTheRedMarker()
	{
		string[] s = Play.Shows(new Play().Run(cmds(Play.Stage1, new[] { "show" }, BodyE1,
			new[] { "wait 0.1", "show", "show Reticle/red", "drag gaming_drag 0 2.707", "wait 0.1", "show Reticle/red" })));
		Assert.DoesNotContain("<- reticle", Play.Enemy(s[0], "e1"));
		Assert.Contains("<- reticle", Play.Enemy(s[1], "e1"));
		Assert.DoesNotContain("<- reticle", Play.Enemy(s[1], "e2"));
		// ak_HanzouReticle's head marker: off on e1's body, on once the reticle rests on its head.
		Assert.Matches("Reticle/red: active, sprite \\S* off", s[2]);
		Assert.Matches("Reticle/red: active, sprite \\S* on", s[3]);
	}

	[Fact]
	public void ABodyHitHurtsAndAHeadHitKillsAndCountsInItsGroup()
	{
		var play = new Play();
		string[] s = Play.Shows(play.Run(cmds(Play.Stage1, BodyE1, Play.Shoot, new[] { "show" }, HeadE2From1, new[] { "drag gaming_drag 0 2.707" }, Play.Shoot, new[] { "show" })));
		// A hit that leaves health counts no kill.
		Assert.Contains("hp 10/20, up", Play.Enemy(s[0], "e1"));
		Assert.Contains("shots 1, hits 100%", s[0]);
		Assert.Contains("group kills: 1:0 2:0 ", s[0]);
		Assert.Contains("hp 0/20, dead", Play.Enemy(s[1], "e2"));
		Assert.Contains("shots 2, hits 100%", s[1]);
		Assert.Contains("group kills: 1:1 2:0 ", s[1]);
		string prefs = play.Prefs();
		Assert.Contains("\"achv_killed_total\":[\"i\",\"1\"]", prefs);
		Assert.Contains("\"achv_headshot_total\":[\"i\",\"1\"]", prefs);
	}

	[Fact]
	public void AHeadHitDoublesTheDamageAndAddsTheArrowsCriticalNormalAndExplosiveAlike()
	{
		// With the bow and the normal arrow at level 2: normal arrow 12 x 1.1 x 2 x (1 + 0.12) =
		// 29.568, explosive arrow 10 x 1.1 x 2 x (1 + 0) = 22.
		string[] s = Play.Shows(new Play().Run(cmds(Stage2, new[] { "drag gaming_drag 0 2.434" }, Play.Shoot, new[] { "show", "tap TurnButton", "wait 2" },
			new[] { "tap gaming_specialArrow_icon/gaming_di2", "show" }, Play.Shoot, new[] { "show" })));
		Assert.Contains("hp 0.43", Play.Enemy(s[0], "e3"));
		Assert.Contains("arrow ExplosiveShot", s[1]);
		Assert.Contains("hp 8/30, up", Play.Enemy(s[2], "e4"));
		Assert.Contains("hp 0.43", Play.Enemy(s[2], "e3"));
	}

	/// <summary>
	/// e3 lives through a head hit (0.43 left); e4, moved 1 m beside him in the saved game, takes
	/// an explosive arrow whose blast kills e3: no headshot, the total stays at stage 1's two.
	/// </summary>
	[Fact]
	public void AKillByABlastAfterAHeadHitIsNoHeadshot()
	{
		var play = new Play();
		play.Run("quit");
		play.Query("UPDATE SpawnItemConfig SET spawn_position = 'V1000,0,20000' WHERE id = 'e4'");
		string show = Play.Shows(play.Run(cmds(Stage2, new[] { "drag gaming_drag 0 2.434" }, Play.Shoot, new[] { "tap gaming_specialArrow_icon/gaming_di2", "drag gaming_drag 1.789 -2.72" },
			Play.Shoot, new[] { "show" })))[0];
		Assert.Contains("hp 0/30, dead", Play.Enemy(show, "e3"));
		Assert.Equal("2", play.Pref("achv_headshot_total"));
	}

	[Fact]
	public void ASpecialArrowShootsOnceThenCoolsDown()
	{
		string output = new Play().Run(cmds(Play.Stage1, new[] { "tap gaming_specialArrow_icon/gaming_di2", "show" }, BodyE1, Play.Shoot,
			new[] { "show", "tap gaming_specialArrow_icon/gaming_di2", "show" }));
		string[] s = Play.Shows(output);
		Assert.Contains("arrow ExplosiveShot", s[0]);
		Assert.Contains("hp 10/20", Play.Enemy(s[1], "e1"));
		Assert.Contains("arrow NormalShot", s[1]);
		Assert.Contains("ExplosiveShotBowis not ready", output);
		Assert.Contains("arrow NormalShot", s[2]);
	}

	[Fact]
	public void ASplitVolleyHitsEachEnemyInViewCountingAShotPerArrowAndItsButtonCountsSplitArrows()
	{
		// stage2 carries the split arrow but never two enemies in view; here the saved stage1 row
		// carries it on the second button, with both guards in view: one volley, one arrow each,
		// 10 x 1.0 apiece.
		var play = new Play();
		play.Run("quit");
		play.Query("UPDATE StageConfig SET arrow_types = '1,2' WHERE id = 'stage1'");
		string show = Play.Shows(play.Run(cmds(Play.Stage1, new[] { "tap gaming_specialArrow_icon2/gaming_di2" }, BodyE1, Play.Shoot, new[] { "show" })))[0];
		Assert.Contains("hp 10/20, up", Play.Enemy(show, "e1"));
		Assert.Contains("hp 10/20, up", Play.Enemy(show, "e2"));
		Assert.Contains("shots 2, hits 100%", show);
		Assert.Contains("gaming_specialArrow_icon2/gaming_di2/num: x2", show);
	}

	/// <summary>
	/// stage3: the shooting tutorial holds play paused while the shoot button is held, and the
	/// hold still draws the bow: the arrow leaves at full speed and reaches the guard within 0.3 s
	/// (an undrawn one takes about half a second).
	/// </summary>
	[Fact]
	public void TheBowDrawsWhileTheShootingTutorialPausesPlay()
	{
		string[] s = Play.Shows(EnemyTests.Stage(new Play(), 3, HeadE1, new[] { "wait 1.5", "press gaming_act", "wait 1", "show", "release gaming_act", "wait 0.3", "show" }));
		Assert.Contains("play: Paused, wave 0", s[0]);
		Assert.Contains("hp 0/20, dead", Play.Enemy(s[1], "e1"));
	}

	[Fact]
	public void DefendCrouchesAndBlocksShooting()
	{
		string[] s = Play.Shows(new Play().Run(cmds(Play.Stage1, new[] { "tap gaming_ack_icon", "wait 0.5", "press gaming_act", "wait 0.5", "release gaming_act", "show", "wait 4", "show" })));
		Assert.Contains(", defending", s[0]);
		Assert.Contains("shots 0", s[0]);
		Assert.DoesNotContain(", defending", s[1]);
	}

	[Fact]
	public void SlowMotionUsesACharge()
	{
		string[] s = Play.Shows(new Play().Run(cmds(Stage2, new[] { "show", "tap gaming_ack_icon", "wait 0.1", "show" })));
		Assert.Contains("gaming_ack_num: x2", s[^2]);
		Assert.Contains("gaming_ack_num: x1", s[^1]);
	}

	[Fact]
	public void EnemiesSpawnWithTheirWaveTurningReachesTheSecondPointThenTheNextWaveComes()
	{
		string output = new Play().Run(cmds(Stage2, new[] { "show", "drag gaming_drag 0 2.434" }, Play.Shoot, Play.Shoot,
			new[] { "tap TurnButton", "wait 2", "show" }, Play.Shoot, Play.Shoot, new[] { "wait 4", "show", "wait 20", "show" }));
		string[] s = Play.Shows(output);
		Assert.Contains("hp 30/30, up", Play.Enemy(s[0], "e3"));
		Assert.Contains("hp 30/30, up", Play.Enemy(s[0], "e4"));
		Assert.Contains(", out", Play.Enemy(s[0], "e5"));
		Assert.Contains("turn button (red)", s[0]);
		Assert.Contains("dead", Play.Enemy(s[1], "e3"));
		Assert.Contains("<- reticle", Play.Enemy(s[1], "e4"));
		Assert.Contains("play: Playing, wave 1", s[2]);
		Assert.Contains("gaming_mission: Take out the gunner", s[2]);
		Assert.Matches("gaming_time: 2\\d:\\d\\d s", s[2]);
		Assert.Contains("hp 30/30, up", Play.Enemy(s[2], "e5"));
		// The gunner's attack events hurt the player.
		Assert.DoesNotContain("hp 100/100", s[3].Split('\n').First(l => l.StartsWith("play:")));
	}

	[Fact]
	public void RunningOutOfTimeFailsAndRetryPaysEnergy()
	{
		var play = new Play();
		string[] s = Play.Shows(play.Run(cmds(Play.Stage1, new[] { "wait 60", "show", "tap win_yellowbutton", "wait 3", "show" })));
		Assert.Contains("screen: ak_FailedState", s[0]);
		Assert.Contains("win_word: Time's Up!", s[0]);
		Assert.Contains("play: Failed", s[0]);
		Assert.Contains("play: Playing, wave 0", s[1]);
		Assert.Equal(8, play.Item("item04"));
		Assert.Equal(0, play.Query("select star_completed from StageConfig where id = 'stage1'"));
	}

	[Fact]
	public void ShootingAnItemAddsItsArrowsToTheSpecialArrowCount()
	{
		// stage1's item i1 gives 2 explosive arrows on top of the 3 carried.
		string[] s = Play.Shows(new Play().Run(cmds(Play.Stage1, new[] { "show", "drag gaming_drag 0 -4.289" }, Play.Shoot, new[] { "show" })));
		Assert.Contains("item i1 Item0: up, drag 0 -4.289", s[0]);
		Assert.Contains("item i1 Item0: taken", s[1]);
		Assert.Contains("gaming_specialArrow_icon/gaming_di2/num: x5", s[1]);
	}

	[Fact]
	public void AnItemOfTheSecondCarriedArrowFliesToAndFillsTheSecondButton()
	{
		var play = new Play();
		play.Run("quit");
		play.Query("UPDATE SpawnItemConfig SET reserved = '{\"sub_type\": 3}' WHERE id = 'i1'");
		string[] s = Play.Shows(play.Run(cmds(Play.Stage1, new[] { "drag gaming_drag 0 -4.289" }, Play.Shoot, new[] { "show" })));
		Assert.Contains("gaming_specialArrow_icon2/gaming_di2/num: x5", s[0]);
	}
}
