using System;
using System.Collections.Generic;
using System.IO;
using jalriNor.Cs;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameContextTests
{
	[Fact]
	public void DefaultsOnlyFillAbsentKeysSurviveARestartAndCountersNotify()
	{
		string dir = Path.Combine(Path.GetTempPath(), "gc-" + Guid.NewGuid().ToString("N"));
		EngineHost.Reset(dir);
		PlayerPrefs.SetInt(GameContext.SETTING_SENSITIVITY, 80);

		GameContext context = Singleton<GameContext>.Instance;
		Assert.Equal(80, context.setting_sensitivity);
		Assert.True(context.setting_music);
		Assert.Equal(0, context.group_3_killed);
		context.setting_sound = false;

		var seen = new List<string>();
		context.RegisterKvListener<int>(GameContext.GROUP_3_KILLED, (key, oldValue, newValue, messages) => seen.Add(key + ":" + oldValue + ">" + newValue));
		context.RegisterKeyListener(GameContext.SETTING_SOUND, (key, messages) => seen.Add(key));
		context.group_3_killed++;
		context.setting_sound = true;
		Assert.Equal(new[] { "group_3_killed:0>1", "setting_sound" }, seen);

		// A new store read from the saved file, as the next start reads it.
		EngineHost.Reset(dir);
		Assert.Equal(80, context.setting_sensitivity);
		Assert.True(context.setting_sound);
		Assert.Equal("stage1", context.rate_stage_id);
		Assert.True(PlayerPrefs.HasKey(GameContext.SETTING_BLOOD));
	}
}
