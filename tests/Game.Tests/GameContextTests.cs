/*
 * Checks the saved prefs store and GameContext across a restart: a value set before the first run
 * survives it, defaults fill only absent keys, and context changes call their listeners.
 * EngineHost.Reset rereads the store from the play directory, so each check follows a Reset.
 */
using System;
using System.Collections.Generic;
using jalriNor.Cs;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameContextTests
{
	[Fact]
	public void DefaultsOnlyFillAbsentKeysSurviveARestartAndCountersNotify()
	{
		var play = new Play();
		EngineHost.Reset(play.Dir);
		PlayerPrefs.SetInt(GameContext.SETTING_SENSITIVITY, 80);

		play.Run("quit");
		// A new store read from the file the start saved, as the next start reads it.
		EngineHost.Reset(play.Dir);
		Assert.Equal(80, PlayerPrefs.GetInt(GameContext.SETTING_SENSITIVITY));
		Assert.Equal(1, PlayerPrefs.GetInt(GameContext.SETTING_MUSIC));
		Assert.Equal("stage1", PlayerPrefs.GetString(GameContext.RATE_STAGE_ID));
		// This key gets no default, so it stays absent until the counter first changes.
		Assert.False(PlayerPrefs.HasKey(GameContext.GROUP_3_KILLED));

		GameContext context = Singleton<GameContext>.Instance;
		Assert.Equal(80, context.setting_sensitivity);
		var seen = new List<string>();
		// The listener gets old and new values, so one increment records a difference of 1.
		context.RegisterKvListener<int>(GameContext.GROUP_3_KILLED, (key, oldValue, newValue, messages) => seen.Add(key + ":" + (newValue - oldValue)));
		context.RegisterKeyListener(GameContext.SETTING_SOUND, (key, messages) => seen.Add(key));
		context.group_3_killed++;
		context.setting_sound = false;
		Assert.Equal(new[] { "group_3_killed:1", "setting_sound" }, seen);
		EngineHost.Reset(play.Dir);
		// Still false after a reload, so the change reached the saved store.
		Assert.False(context.setting_sound);
	}
}
