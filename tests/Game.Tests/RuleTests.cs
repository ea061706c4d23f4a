using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The rules a stage rests on, played in the start: arrow damage, the group kill counters and the
/// soldier AI. Stage 1 has guards e1 and e2 (group 1, 20 hp); stage 2 guards e3 ahead and e4 behind
/// (group 2, 30 hp), then the gunner e5 (group 3, 30 hp) whose event is an attack.
/// </summary>
public class RuleTests
{
	static readonly string[] Stage1 = { "tap 7days_close", "wait 1", "tap main_yellow", "wait 1", "tap level_yellow", "wait 3" };
	static readonly string[] Shoot = { "wait 0.1", "press gaming_act", "wait 1", "release gaming_act", "wait 1" };
	static readonly string[] HeadE1 = { "drag gaming_drag -3.569 2.422" };
	static readonly string[] HeadE2From1 = { "drag gaming_drag 7.138 0" };
	static readonly string[] BodyE1 = { "drag gaming_drag -3.569 -0.285" };
	// Stage 2 needs stage 1 cleared; its first enemy e3 is under the reticle at the start.
	static readonly string[] Stage2 = cmds(Stage1, HeadE1, Shoot, HeadE2From1, Shoot,
		new[] { "wait 2", "tap rate_laterbutton", "wait 1", "tap tanchuang_yellowbutton", "wait 12", "tap win_yellowbutton", "wait 3", "tap level_yellow", "wait 3" });
	static readonly string[] HeadE3 = { "drag gaming_drag 0 2.434" };
	static readonly string[] TurnToE4 = { "tap TurnButton", "wait 2" };

	static string[] cmds(params IEnumerable<string>[] parts)
	{
		return parts.SelectMany(p => p).ToArray();
	}

	static string[] shows(string output)
	{
		return output.Split("> show\n").Skip(1).ToArray();
	}

	static string line(string show, string start)
	{
		return Regex.Match(show, "(?m)^ *" + Regex.Escape(start) + "[^\n]*").Value;
	}

	[Fact]
	public void ArrowDamageIsTheUpgradedArrowsAttackTimesTheUpgradedBows()
	{
		// Bow to level 2 (base_atk 1.1) and the normal arrow to level 2 (arrow_atk 12): 13.2 a body hit.
		string output = new Play().Run(cmds(new[] { "back", "back", "wait 1", "tap main_upgrade/main_blue", "wait 1", "tap upgrade_start_green", "wait 1",
			"tap upgrade_arrow/upgrade_bow_blue_bg", "wait 1", "tap upgrade_start_green", "wait 1", "back", "wait 1",
			"tap main_yellow", "wait 1", "tap level_yellow", "wait 3" }, BodyE1, Shoot, new[] { "show" }));
		Assert.Matches("hp 6\\.79?\\d*/20, up", line(shows(output)[0], "enemy e1"));
	}

	[Fact]
	public void AHeadHitDoublesTheDamageAndAddsTheArrowsCriticalNormalAndExplosiveAlike()
	{
		// Normal arrow: 10 x 1.0 x 2 x (1 + 0.1) = 22. Explosive arrow: 10 x 1.0 x 2 x (1 + 0) = 20.
		string output = new Play().Run(cmds(Stage2, HeadE3, Shoot, new[] { "show" }, TurnToE4,
			new[] { "tap gaming_specialArrow_icon/gaming_di2", "show" }, Shoot, new[] { "show" }));
		string[] s = shows(output);
		Assert.Contains("hp 8/30, up", line(s[0], "enemy e3"));
		Assert.Contains("arrow ExplosiveShot", s[1]);
		Assert.Contains("hp 10/30, up", line(s[2], "enemy e4"));
		Assert.Contains("hp 8/30, up", line(s[2], "enemy e3"));
	}

	[Fact]
	public void AKillCountsInItsGroupsCounterAHitThatLeavesHealthDoesNot()
	{
		string output = new Play().Run(cmds(Stage1, new[] { "show" }, BodyE1, Shoot, new[] { "show" },
			HeadE2From1, new[] { "drag gaming_drag 0 2.707" }, Shoot, new[] { "show", "drag gaming_drag -7.138 0" }, Shoot, new[] { "wait 2", "show" }));
		string[] s = shows(output);
		Assert.Equal("group kills: 1:0 2:0 3:0 4:0 5:0 6:0 7:0 8:0 9:0 10:0", line(s[0], "group kills"));
		Assert.Contains("hp 10/20, up", line(s[1], "enemy e1"));
		Assert.StartsWith("group kills: 1:0 ", line(s[1], "group kills"));
		Assert.Contains("hp 0/20, dead", line(s[2], "enemy e2"));
		Assert.StartsWith("group kills: 1:1 2:0 ", line(s[2], "group kills"));
		// The second kill reaches the stage's win trigger group_1_killed>=2.
		Assert.StartsWith("group kills: 1:2 2:0 ", line(s[3], "group kills"));
		Assert.Contains("play: Completed", s[3]);
	}

	[Fact]
	public void TheGunnersAttackEventPutsItsAIInAttackAHitInHitAndBackAndItsDeathInDead()
	{
		string output = new Play().Run(cmds(Stage2, new[] { "show" }, HeadE3, Shoot, Shoot, TurnToE4, Shoot, Shoot,
			new[] { "wait 4", "show", "wait 20", "show" }, HeadE3, new[] { "wait 0.1", "press gaming_act", "wait 1", "release gaming_act", "wait 0.3", "show", "wait 2", "show" },
			Shoot, new[] { "wait 3", "show" }));
		string[] s = shows(output);
		// The guards have no events and idle; the gunner is not in yet.
		Assert.Equal("ai: e3 Idle, e4 Idle, e5 Null", line(s[0], "ai:"));
		// Wave 1: its attack event puts the gunner in Attack, and its shots hurt the player.
		Assert.Equal("ai: e3 Dead, e4 Dead, e5 Attack", line(s[1], "ai:"));
		Assert.Contains("hp 100/100", line(s[1], "play:"));
		Assert.Equal("ai: e3 Dead, e4 Dead, e5 Attack", line(s[2], "ai:"));
		Assert.DoesNotContain("hp 100/100", line(s[2], "play:"));
		// A head hit that leaves health: Hit, then back to the attack.
		Assert.Contains("hp 8/30, up", line(s[3], "enemy e5"));
		Assert.EndsWith("e5 Hit", line(s[3], "ai:"));
		Assert.EndsWith("e5 Attack", line(s[4], "ai:"));
		// The kill: Dead, counted in group 3, which wins the stage.
		Assert.EndsWith("e5 Dead", line(s[5], "ai:"));
		Assert.StartsWith("group kills: 1:0 2:2 3:1 ", line(s[5], "group kills"));
		Assert.Contains("play: Completed", s[5]);
	}
}
