// Stand-in for the engine's Resources and TextAsset: files under <program folder>/Resources, blank placeholders for missing art.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		/// <summary>
		/// A file "path.*" (any extension, any letter case) gives a TextAsset; anything else a blank
		/// placeholder GameObject template (outside the scene) named after the last part of the path.
		/// The same path gives the same object again.
		/// </summary>
		public static Object Load(string path)
		{
			string key = path.ToLowerInvariant();
			Object found;
			if (s_Cache.TryGetValue(key, out found) && found)
				return found;
			string file = FindFile(path);
			if (file != null)
			{
				TextAsset ta = new TextAsset();
				ta.name = Path.GetFileNameWithoutExtension(file);
				ta.text = File.ReadAllText(file);
				found = ta;
			}
			else
			{
				GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
				go.m_Asset = true;
				go.m_Blank = true;
				found = go;
			}
			s_Cache[key] = found;
			return found;
		}

		static string FindFile(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			string[] parts = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < parts.Length; i++)
			{
				if (!Directory.Exists(dir))
					return null;
				string next = null;
				bool lastPart = i == parts.Length - 1;
				foreach (string e in lastPart ? Directory.GetFiles(dir) : Directory.GetDirectories(dir))
				{
					string n = lastPart ? Path.GetFileNameWithoutExtension(e) : Path.GetFileName(e);
					if (string.Equals(n, parts[i], StringComparison.OrdinalIgnoreCase))
					{
						next = e;
						if (n == parts[i])
							break;
					}
				}
				if (next == null)
					return null;
				dir = next;
			}
			return parts.Length == 0 ? null : dir;
		}

		internal static void Add(string path, GameObject prefab)
		{
			s_Cache[path.ToLowerInvariant()] = prefab;
		}

		internal static void Clear()
		{
			s_Cache.Clear();
		}
	}
}
