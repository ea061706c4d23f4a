// Stand-in for the engine's PlayerPrefs: kept in PlayerPrefs.json in the folder EngineHost.Reset opens, written on each change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class PlayerPrefs
	{
		// key -> [kind ("i", "f" or "s"), value]
		static Dictionary<string, string[]> s_Values;
		static string s_File;

		internal static void Open(string folder)
		{
			s_File = Path.Combine(folder, "PlayerPrefs.json");
			s_Values = File.Exists(s_File)
				? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(s_File))
				: new Dictionary<string, string[]>();
		}

		static string Get(string key, string kind)
		{
			string[] v;
			return s_Values.TryGetValue(key, out v) && v[0] == kind ? v[1] : null;
		}

		static void Set(string key, string kind, string value)
		{
			s_Values[key] = new string[] { kind, value };
			// Each change rewrites the whole file at once; Unity instead writes to disk on
			// PlayerPrefs.Save or when the application quits.
			Save();
		}

		public static bool HasKey(string key)
		{
			return s_Values.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v = Get(key, "i");
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string v = Get(key, "f");
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string v = Get(key, "s");
			return v ?? defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, "i", value.ToString(CultureInfo.InvariantCulture));
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static void SetString(string key, string value)
		{
			Set(key, "s", value);
		}

		static void Save()
		{
			File.WriteAllText(s_File, JsonSerializer.Serialize(s_Values));
		}
	}
}
