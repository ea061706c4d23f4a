// Stand-in for the engine's player executable: opens the game the way the engine opens its first
// scene, runs the frame loop, and reads typed commands from standard input, one a line.
using System;
using System.Globalization;
using System.IO;
using jalriNor.Cs;
using UnityEngine;

public static class Program
{
	const float STEP = 1f / 30f;

	public static int Main(string[] args)
	{
		string dir = Environment.GetEnvironmentVariable("ARCHERY_DATA");
		if (string.IsNullOrEmpty(dir))
		{
			dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "archery");
		}
		Open(dir);

		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			Console.WriteLine("> " + line.Trim());
			try
			{
				if (!Run(words))
				{
					break;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
		return 0;
	}

	/// <summary>
	/// Opens the game on the saved-data folder the way the engine opens its first scene and runs
	/// it to the menu (Main, and in-process tests; once per process).
	/// </summary>
	public static void Open(string dir)
	{
		EngineHost.Reset(Path.GetFullPath(dir));
		Console.WriteLine("saved data: " + Application.persistentDataPath);
		EngineHost.SceneLoaded += Scenes.Build;

		Scenes.Boot();
		EngineHost.Frame(STEP);
		Singleton<DoodleLegion>.Instance.SceneLoadAsync("Main", "LoadingScene");
		EngineHost.Run(1f, STEP);
	}

	/// <summary>
	/// Runs one typed command, split into words, then one frame; false on quit.
	/// </summary>
	public static bool Run(params string[] words)
	{
		switch (words[0])
		{
		case "quit":
			return false;
		case "wait":
			EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture), STEP);
			break;
		case "back":
			EngineHost.KeyUp(KeyCode.Escape);
			EngineHost.Frame(STEP);
			break;
		case "tap":
			Touch.Tap(words[1]);
			break;
		case "press":
			UICamera.Press(Touch.Find(words[1]), true);
			break;
		case "release":
			// Lifting the finger lets go of what is held, whatever the path names.
			UICamera.Press(UICamera.heldObject ?? Touch.Find(words[1]), false);
			break;
		case "drag":
			Touch.Drag(words[1], new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture)));
			break;
		case "show":
			if (words.Length > 1)
			{
				Show.Print(words[1]);
			}
			else
			{
				Show.Print();
			}
			break;
		case "export":
			LevelTools.Export();
			break;
		case "zone":
			LevelTools.Zone(words[1], words[2], words.Length > 3 ? words[3] : null);
			break;
		default:
			Console.WriteLine("commands: tap PATH, press PATH, release PATH, drag PATH DX DY, back, wait N, show, show PATH, export, zone LEVEL NAME [INDEXES], quit");
			break;
		}
		EngineHost.Frame(STEP);
		return true;
	}
}
