// Stand-in for the engine's Application: level name and loading (through EngineHost), data folders, quit.
using System;

namespace UnityEngine
{
	public class Application
	{
		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>The folder of the program (its Resources folder lies there).</summary>
		public static string dataPath
		{
			get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
		}

		/// <summary>Saved data; set by EngineHost.Reset.</summary>
		public static string persistentDataPath { get; internal set; }

		public static void Quit()
		{
			EngineHost.QuitRequested = true;
		}

		/// <summary>Unloads the scene (all but DontDestroyOnLoad) and fires EngineHost.SceneLoaded; at the frame's end if called in a frame.</summary>
		public static void LoadLevel(string name)
		{
			EngineHost.RequestLoad(name, null);
		}

		/// <summary>As LoadLevel, done at the end of the current or next frame.</summary>
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			EngineHost.RequestLoad(levelName, op);
			return op;
		}
	}
}
