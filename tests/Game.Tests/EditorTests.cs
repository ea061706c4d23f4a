using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>
/// The level editor's tools in the start, writing under the program's Resources/Levels.
/// </summary>
public class EditorTests
{
	[Fact]
	public void AnExportedStageReadsBackAsTheSameLevelAndAZoneSplitsAtItsWaveIndexes()
	{
		string levels = Path.Combine(AppContext.BaseDirectory, "Resources", "Levels");
		foreach (string file in new[] { "StageLoader", "EditorStage", "EditorWhole", "EditorPart_0", "EditorPart_1", "EditorNoEnemies" })
		{
			File.Delete(Path.Combine(levels, file + ".txt"));
		}
		// A point with no enemies, as export writes it (null).
		File.WriteAllText(Path.Combine(levels, "EditorEmpty.txt"), File.ReadAllText(Path.Combine(levels, "RC1_car_01.txt")).Replace("\"enemies\": \"e3\"", "\"enemies\": null"));
		string output = new Play().Run("tap main_mission/main_yellow", "wait 1", "tap level_bg", "wait 1", "tap level_start/level_yellow", "wait 3",
			"export", "zone StageLoader EditorStage", "zone RC0_shoot_01 EditorWhole", "zone RC0_shoot_01 EditorPart 0,2", "zone EditorEmpty EditorNoEnemies", "wait 1", "show");
		// The zones were built without playing them: stage 1's 60 s countdown still runs.
		Assert.Matches(@"gaming_time: \d+:\d+ s", Play.Shows(output)[0]);
		Func<string, JsonNode> level = name => JsonNode.Parse(File.ReadAllText(Path.Combine(levels, name + ".txt")));

		// Stage 1 (a spawn point without target points) exported, then read back into a zone.
		Assert.True(JsonNode.DeepEquals(level("StageLoader"), level("EditorStage")));
		// Three waves split at 0 and 2: waves 0 and 1, then wave 2.
		JsonNode whole = level("EditorWhole")["waves"], first = level("EditorPart_0")["waves"], second = level("EditorPart_1")["waves"];
		Assert.Equal(3, whole.AsObject().Count);
		Assert.Equal(2, first.AsObject().Count);
		Assert.True(JsonNode.DeepEquals(whole["1"], first["1"]));
		Assert.Equal(1, second.AsObject().Count);
		Assert.True(JsonNode.DeepEquals(whole["2"], second["0"]));
		Assert.Null(level("EditorNoEnemies")["waves"]["0"]["points"]["0"]["enemies"]);
	}
}
