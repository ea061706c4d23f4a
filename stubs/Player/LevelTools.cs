// Part of the start (stand-in for the engine's level editor, its tools only): exports the loaded
// stage, and builds a game zone from a level file to export it whole or split at wave indexes.
// Both write under Application.dataPath/Resources/Levels, as the editor does; the zone is built in
// the stage's scene in edit mode (none of its scripts runs) and destroyed once written, so the
// running stage is left as it was.
using System;
using UnityEngine;

public static class LevelTools
{
	/// <summary>
	/// The loaded stage, written as the level file named after the stage loader's object.
	/// </summary>
	public static void Export()
	{
		loaded().ExportAsJson();
	}

	/// <summary>
	/// A game zone named name built from the level file, written whole as name, or, given wave
	/// indexes ("0,2"), as one file per part: name_0, name_1...
	/// </summary>
	public static void Zone(string level, string name, string indexes)
	{
		loaded();
		EngineHost.EditMode = true;
		ak_GameZone zone = new GameObject("GameZone").AddComponent<ak_GameZone>();
		try
		{
			zone.StageId = name;
			zone.Generate("Levels/" + level);
			if (indexes == null)
			{
				zone.ExportAsJson();
			}
			else
			{
				zone.SeperatintIndexesStr = indexes;
				zone.SeprateStages();
			}
		}
		finally
		{
			UnityEngine.Object.DestroyImmediate(zone.gameObject);
			EngineHost.EditMode = false;
		}
	}

	static ak_StageLoader loaded()
	{
		ak_StageLoader loader = UnityEngine.Object.FindObjectOfType(typeof(ak_StageLoader)) as ak_StageLoader;
		if (loader == null)
		{
			throw new Exception("no stage is loaded");
		}
		return loader;
	}
}
