using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Enemy kinds played in the start by typed input, each in its own stage of the seed (stage7
/// shielder, stage8 RPG soldier, stage9 archer, stage10 jeep and driver, stage11 two silent-kill
/// targets, stage12 a guard ahead and a VIP off to the right). The stages before are marked
/// cleared in the saved game, so the stage map opens on the one played. The drags are the ones
/// `show` prints for each enemy's body and head.
/// </summary>
public class EnemyTests
{
	/// <summary>
	/// Past the first stages and the menu's hints, a start claims the day's reward the menu opens,
	/// then starts the stage the map selects; a later start that day goes straight to the map.
	/// </summary>
	internal static readonly string[] Next = { "tap main_yellow", "wait 1", "tap level_yellow", "wait 3" };
	internal static readonly string[] Start = MenuTests.Claim.Concat(Next).ToArray();
	static readonly string[] Explosive = { "tap gaming_specialArrow_icon/gaming_di2" };
	// stage4's first wave: the explosive arrow its hint asks for, then a normal one, at the guard's head.
	static readonly string[] Stage4Guard = Explosive.Concat(new[] { "drag gaming_drag 0 2.434" }).Concat(Play.Shoot).Concat(Play.Shoot.Take(4)).ToArray();

	/// <summary>
	/// Plays stage n from the map: stage 1 the way a new player does; past it the stages before are
	/// cleared (a first launch makes the saved game if there is none), then the stage is started
	/// (stage 2 after the upgrades its power asks for) and the commands run.
	/// </summary>
	internal static string Stage(Play play, int n, params IEnumerable<string>[] commands)
	{
		if (n > 1)
		{
			if (!File.Exists(Path.Combine(play.Dir, "game.db")))
			{
				play.Run("quit");
			}
			ClearBefore(play, n);
		}
		string[] start = n == 1 ? Play.Stage1 : n == 2 ? Start.SkipLast(2).Concat(Play.Stage2).ToArray() : Start;
		return play.Run(start.Concat(commands.SelectMany(c => c)).ToArray());
	}

	/// <summary>
	/// Marks stages 1..n-1 cleared in the saved game, so the stage map opens on stage n, and the
	/// menu's hints followed, as a player past them has.
	/// </summary>
	internal static void ClearBefore(Play play, int n)
	{
		play.Query("UPDATE StageConfig SET star_completed = 8 WHERE CAST(substr(id, 6) AS integer) < $0", n);
		play.Seen("MenuFirstPlay", "UpgradeFirst");
	}

	static string[] cmd(params string[] c)
	{
		return c;
	}

	static string ai(string show)
	{
		return Regex.Match(show, "\nai: [^\n]*").Value;
	}

	static float dragX(string show, string id)
	{
		return float.Parse(Regex.Match(Play.Enemy(show, id), "body: drag (\\S+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
	}

	static string hp(string show)
	{
		return Regex.Match(show, "play: [^\n]*hp (\\d+)/").Groups[1].Value;
	}

	[Fact]
	public void ASoldierAttacksReelsFromAHitThenStopsForGoodWhenDead()
	{
		string[] s = Play.Shows(Stage(new Play(), 12, cmd("show", "drag gaming_drag 0 -0.286"), Play.Shoot.Take(4), cmd("wait 0.2", "show", "wait 1.5", "show", "drag gaming_drag 0 2.72"),
			Play.Shoot, cmd("show", "wait 15", "show")));
		Assert.Contains("hp 20/20, up", Play.Enemy(s[0], "g8"));
		Assert.Contains("g8 Attack", ai(s[0]));
		Assert.Contains("hp 10/20, up", Play.Enemy(s[1], "g8"));
		Assert.Contains("g8 Hit", ai(s[1]));
		Assert.Contains("g8 Attack", ai(s[2]));
		Assert.Contains("dead", Play.Enemy(s[3], "g8"));
		Assert.Equal(hp(s[3]), hp(s[4]));
	}

	/// <summary>
	/// g8's queue and weapon set in the saved game: a SubEvents group (a 1 s delay) runs, then the
	/// queue goes on to its attack; a hit ends his side attack loop, fighting back in place; his
	/// weapon's configured range (1 m) keeps the player out of reach.
	/// </summary>
	[Fact]
	public void ASoldiersSubEventsRunThenHisQueueGoesOnAHitEndsHisSideAttackAndHisWeaponKeepsItsRange()
	{
		var play = new Play();
		play.Run("quit");
		play.Query("UPDATE SpawnItemConfig SET ai_events = $0 WHERE id = 'g8'", "{\"events\": {\"0\": {\"type\": 10, \"duration\": 0, \"move_target\": \"\", " +
			"\"subevents\": {\"0\": {\"type\": 0, \"duration\": 1, \"move_target\": \"\"}}, \"is_loop\": 0}, \"1\": {\"type\": 4, \"duration\": 30, \"move_target\": \"\"}}, \"is_loop\": 1}");
		Assert.Contains("g8 Attack", ai(Play.Shows(Stage(play, 12, cmd("wait 1", "show")))[0]));

		play = new Play();
		play.Run("quit");
		ClearBefore(play, 12);
		play.Query("UPDATE SpawnItemConfig SET ai_events = $0, reserved = '{\"fight_back\": 1}' WHERE id = 'g8'",
			"{\"events\": {\"0\": {\"type\": 5, \"duration\": 0, \"move_target\": \"\"}}, \"is_loop\": 0}");
		string[] s = Play.Shows(play.Run(Start.SkipLast(1).Concat(cmd("wait 1", "drag gaming_drag 0 -0.286")).Concat(Play.Shoot.Take(4))
			.Concat(Enumerable.Repeat(cmd("wait 0.5", "show"), 12).SelectMany(c => c)).ToArray()));
		Assert.Contains("hp 10/20, up", Play.Enemy(s[0], "g8"));
		// Over 6 s, longer than a pass of the side loop (3 s attacking, then a 3 m move), he never moves.
		Assert.All(s, show => Assert.DoesNotContain("g8 Move", ai(show)));
		Assert.Contains("g8 Attack", ai(s[11]));

		play = new Play();
		play.Run("quit");
		play.Query("UPDATE EnemyWeaponConfig SET range = 1, hit_rate = 100");
		Assert.Contains("hp 100/100", Play.Shows(Stage(play, 12, cmd("wait 6", "show")))[0]);
	}

	[Fact]
	public void TheShieldStopsNormalArrowsUntilAnExplosiveOneBreaksIt()
	{
		string[] s = Play.Shows(Stage(new Play(), 7, cmd("show", "drag gaming_drag 0 -0.382"), Play.Shoot, cmd("show"), Explosive, Play.Shoot, cmd("show"), Play.Shoot, cmd("show")));
		Assert.Contains("hp 20/20, up", Play.Enemy(s[0], "sh1"));
		Assert.Contains("shield 40/40", Play.Enemy(s[0], "sh1"));
		// A normal arrow wears the shield and leaves the body whole.
		Assert.Contains("hp 20/20, up", Play.Enemy(s[1], "sh1"));
		Assert.Contains("shield 30/40", Play.Enemy(s[1], "sh1"));
		// The explosive arrow breaks it (its blast reaches the body); the next arrow hits the body.
		Assert.Contains("hp 15/20, up", Play.Enemy(s[2], "sh1"));
		Assert.Contains("shield broken", Play.Enemy(s[2], "sh1"));
		Assert.Contains("hp 5/20, up", Play.Enemy(s[3], "sh1"));
	}

	/// <summary>
	/// The RPG warns; crouching through its first missile dodges it; the next one
	/// hurts the player, shown on the HUD; missiles kill the player.
	/// </summary>
	[Fact]
	public void TheRpgWarnsACrouchDodgesItsMissileTheNextHurtsAndMissilesKill()
	{
		string[] s = Play.Shows(Stage(new Play(), 8, cmd("wait 2.5", "show", "wait 1", "tap gaming_ack_icon", "wait 2.5", "show", "wait 4.2", "show",
			"show PlayerHpBar/sp", "show DamageEffect", "wait 20", "show")));
		Assert.Matches("rpg warning 0\\.\\d+", Play.Enemy(s[0], "rpg1"));
		Assert.Contains("hp 100/100", s[0]);
		Assert.Contains("hp 100/100, arrow NormalShot, shots 0, hits 0%, defending", s[1]);
		Assert.Contains("hp 75/100", s[2]);
		// The HUD: the player's bar at 75% and the hurt flash.
		Assert.Contains("PlayerHpBar/sp: active, sprite  on fill 0.75", s[3]);
		Assert.Contains("DamageEffect: active, sprite  on", s[4]);
		Assert.Contains("screen: ak_FailedState", s[5]);
		Assert.Contains("win_word: You Are Dead!", s[5]);
		Assert.Contains("play: Failed, wave 0, hp 0/100", s[5]);
	}

	[Fact]
	public void KillingTheRpgSoldierDuringItsCountdownStopsTheShot()
	{
		string[] s = Play.Shows(Stage(new Play(), 8, cmd("drag gaming_drag 0 2.434", "wait 2", "press gaming_act", "wait 1", "show", "release gaming_act", "wait 1", "show", "wait 5", "show")));
		Assert.Contains("rpg warning", Play.Enemy(s[0], "rpg1"));
		// The kill plays out in slow motion, then the shot never comes.
		Assert.Contains("hp 0/20, dead", Play.Enemy(s[2], "rpg1"));
		Assert.Contains("hp 100/100", s[2]);
	}

	[Fact]
	public void TheArcherRunsShootsHidesWhenHitAndDies()
	{
		string output = Stage(new Play(), 9, cmd("show", "wait 3", "show", "show Archer(Clone)/Model", "drag gaming_drag 0 -0.286"), Play.Shoot,
			cmd("show", "show Archer(Clone)/Model"), Play.Shoot, cmd("wait 3", "show"));
		string[] s = Play.Shows(output);
		// Hit, it hides its model.
		Assert.Contains("Archer(Clone)/Model: active", s[2]);
		Assert.Contains("Archer(Clone)/Model: inactive", s[4]);
		// It has run from its spawn point (3 m right) to its waypoints, then its arrows hit the player.
		Assert.Matches("body: drag -?0\\.\\d+ ", Play.Enemy(s[0], "ar1"));
		Assert.DoesNotContain("hp 100/100", s[1]);
		Assert.Contains("hp 10/20, up", Play.Enemy(s[3], "ar1"));
		Assert.Contains("hp 0/20, dead", Play.Enemy(s[5], "ar1"));
		Assert.Contains("play: Completed", s[5]);
	}

	/// <summary>
	/// Hit, the archer hides, then runs and shoots again; one with a single waypoint (set in the
	/// saved game) stays on it and shoots.
	/// </summary>
	[Fact]
	public void AHitArcherRunsAndShootsAgainAndOneWithASingleWaypointShoots()
	{
		string[] s = Play.Shows(Stage(new Play(), 9, cmd("wait 3", "drag gaming_drag 0 -0.286"), Play.Shoot, cmd("show", "wait 6", "show")));
		Assert.Contains("hp 10/20, up", Play.Enemy(s[0], "ar1"));
		Assert.True(int.Parse(hp(s[1])) < int.Parse(hp(s[0])));

		var play = new Play();
		play.Run("quit");
		play.Query("UPDATE SpawnItemConfig SET reserved = '{\"way_points\": {\"0\": \"V-200,0,20000\"}}' WHERE id = 'ar1'");
		Assert.DoesNotContain("hp 100/100", Play.Shows(Stage(play, 9, cmd("wait 6", "show")))[0]);
	}

	[Fact]
	public void OnlyExplosionsHurtTheJeepAndKillingItsDriverStopsIt()
	{
		string[] s = Play.Shows(Stage(new Play(), 10, cmd("show", "wait 3", "show", "drag gaming_drag 0 -0.573"), Play.Shoot, cmd("show"), Explosive, Play.Shoot, cmd("show", "drag gaming_drag 0 4.037"), Play.Shoot,
			cmd("wait 3", "show")));
		Assert.Contains("ai: car1 Move, drv1 Attack", s[1]);
		Assert.Contains(", in car1", Play.Enemy(s[1], "drv1"));
		Assert.Contains("hp 15/15, up", Play.Enemy(s[2], "car1"));
		Assert.Contains("hp 10/15, up", Play.Enemy(s[3], "car1"));
		Assert.Contains("hp 0/15, dead", Play.Enemy(s[4], "drv1"));
		Assert.Contains("hp 10/15, dead", Play.Enemy(s[4], "car1"));
		Assert.Contains("play: Completed", s[4]);
	}

	/// <summary>
	/// Stage 10 is won the other way too: the stage's three explosive arrows, each cooled down,
	/// destroy the jeep (15 HP, each blast takes 5) while its driver is hidden, never killed.
	/// </summary>
	[Fact]
	public void DestroyingTheJeepWinsTheStage()
	{
		string[] blast = { "tap gaming_specialArrow_icon/gaming_di2", "wait 0.1", "press gaming_act", "wait 1", "release gaming_act", "wait 11" };
		string show = Play.Shows(Stage(new Play(), 10, cmd("wait 4", "drag gaming_drag 0 -0.573"), blast, blast, blast, cmd("show")))[0];
		Assert.Contains("hp 0/15, dead", Play.Enemy(show, "car1"));
		Assert.Contains("hp 15/15", Play.Enemy(show, "drv1"));
		Assert.Contains("play: Completed", show);
	}

	/// <summary>
	/// A kill seen by the other target fails the stage (stage6, after its hint); two
	/// unseen kills clear it (stage11) and count as Assassin, and their experience, from 60 (LV.2),
	/// stays within the level: no dialog.
	/// </summary>
	[Fact]
	public void AKillSeenByAnotherTargetFailsUnseenKillsCountAsAssassinAndNoLevelUpShows()
	{
		string[] seen = Play.Shows(Stage(new Play(), 6, cmd("wait 4", "show", "drag gaming_drag -2.681 2.427"), Play.Shoot, cmd("wait 1", "show")));
		Assert.Contains(", seen", Play.Enemy(seen[0], "sk1"));
		Assert.Contains(", unseen", Play.Enemy(seen[0], "sk2"));
		Assert.Contains("screen: ak_FailedState", seen[1]);
		Assert.Contains("win_word: Mission failed", seen[1]);

		var play = new Play();
		play.Run("quit");
		play.Query("UPDATE ItemConfig SET count = 60 WHERE id = 'item03'");
		string[] unseen = Play.Shows(Stage(play, 11, cmd("drag gaming_drag 2.681 2.427"), Play.Shoot, cmd("drag gaming_drag -5.362 0"), Play.Shoot, cmd("wait 3", "show")));
		Assert.Contains("play: Completed", unseen[0]);
		Assert.Equal("2", play.Pref("achv_assassin_kill_total"));
		Assert.Contains("screen: ak_CompleteState", unseen[0]);
		Assert.Contains("level_level: LV. 2", unseen[0]);
		Assert.DoesNotContain("ak_LevelUpDialog", unseen[0]);
	}

	[Fact]
	public void AnOffscreenVipShowsItsSideIndicatorUntilInView()
	{
		string[] s = Play.Shows(Stage(new Play(), 12, cmd("show", "show targetIndicator1", "drag gaming_drag 37.209 -0.29", "wait 0.5", "show targetIndicator1",
			"drag gaming_drag -37.209 0.29", "wait 0.5", "show targetIndicator0", "show targetIndicator1", "drag gaming_drag 37.209 2.468"), Play.Shoot, cmd("wait 2", "show")));
		Assert.Contains(", vip", Play.Enemy(s[0], "vip1"));
		Assert.Contains("targetIndicator1: active", s[1]);
		Assert.Contains("targetIndicator1: inactive", s[2]);
		Assert.Contains("targetIndicator0: inactive", s[3]);
		Assert.Contains("targetIndicator1: active", s[4]);
		Assert.Contains("play: Completed", s[5]);
		Assert.Contains("hp 0/20, dead", Play.Enemy(s[5], "vip1"));
	}

	/// <summary>
	/// stage4 opens with a Withdraw wave: once its guard falls, the player backs off to the next
	/// wave still facing the enemies (gr1 ahead, not behind). There an endless (Inifity) point sends
	/// guard after guard to the same place, and each kill counts.
	/// </summary>
	[Fact]
	public void AWithdrawWaveBacksOffFacingTheEnemiesAndAnEndlessPointSendsGuardAfterGuard()
	{
		string[] s = Play.Shows(Stage(new Play(), 4, Stage4Guard, cmd("wait 1", "show", "wait 2", "drag gaming_drag -2.859 1.941"), Play.Shoot, cmd("show", "wait 0.5"), Play.Shoot, cmd("show")));
		Assert.Contains("play: Waiting, wave 1", s[0]);
		Assert.InRange(dragX(s[0], "gr1"), -5, 5);
		Assert.Contains("group kills: 1:1 ", s[1]);
		Assert.Contains("group kills: 1:2 ", s[2]);
	}

	/// <summary>
	/// stage4's second wave: a soldier runs (Move), walks, then crouches (Defend); hit while
	/// crouched, he fights back at once, staying put to shoot. The grenadier's attack takes 15, and
	/// the grenade it throws takes 15 more when it reaches the player.
	/// </summary>
	[Fact]
	public void ASoldierRunsWalksAndCrouchesFightsBackWhenHitAndTheGrenadierHurts()
	{
		string[] s = Play.Shows(Stage(new Play(), 4, Stage4Guard, cmd("wait 1.5", "show", "wait 1.5", "show", "drag gaming_drag 0.716 -0.229", "wait 0.1", "press gaming_act", "wait 0.5", "show",
			"release gaming_act", "wait 2", "show")));
		Assert.Contains("e6 Move", ai(s[0]));
		Assert.Contains("e6 Walk", ai(s[1]));
		Assert.Contains("e6 Crouch", ai(s[2]));
		Assert.Contains("e6 Attack", ai(s[3]));
		Assert.Contains("hp 10/20, up", Play.Enemy(s[3], "e6"));
		Assert.Contains("gr1 Attack", ai(s[3]));
		Assert.Contains("hp 85/100", s[2]);
		Assert.Contains("hp 70/100", s[3]);
	}

	/// <summary>
	/// stage5's second wave is a Snipe wave: once the first guard falls (shot in the slow motion
	/// its hint asks for), the scope focuses the next target, the guard 2 m left of straight ahead
	/// (drag -3.569 unfocused), give or take the metre the focus may stray.
	/// </summary>
	[Fact]
	public void ASnipeWaveFocusesItsTarget()
	{
		string show = Play.Shows(Stage(new Play(), 5, cmd("wait 3", "tap gaming_ack_icon", "drag gaming_drag 0 2.434"), Play.Shoot, cmd("wait 6", "show")))[0];
		Assert.Contains("play: Playing, wave 1", show);
		Assert.InRange(dragX(show, "e1"), -2, 2);
	}

	/// <summary>
	/// stage13: a boss ahead. At the wave start play waits (Paused) while the close-up camera
	/// looks at the boss; the close-up's end starts play, and the boss can be shot.
	/// </summary>
	[Fact]
	public void ALivingBossIsShownInCloseUpThenPlayGoesOn()
	{
		var play = new Play();
		play.Run("quit");
		ClearBefore(play, 13);
		string[] s = Play.Shows(play.Run(Start.SkipLast(1).Concat(cmd("wait 2", "show", "wait 1.5", "show", "drag gaming_drag 0 2.434")).Concat(Play.Shoot).Concat(cmd("wait 3", "show")).ToArray()));
		Assert.Contains("play: Paused, wave 0", s[0]);
		Assert.Contains("play: Playing, wave 0", s[1]);
		Assert.Contains("hp 0/20, dead", Play.Enemy(s[2], "b1"));
		Assert.Contains("play: Completed", s[2]);
	}
}
