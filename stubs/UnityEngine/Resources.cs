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

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// <summary>
		/// A file "path.*" (any extension, any letter case) gives a TextAsset. Anything else gives a blank
		/// placeholder named after the last part of the path: a GameObject template (blank, outside the
		/// scene) for GameObject or untyped loads, a template carrying the component for component types,
		/// a new instance for other types. The same path and type give the same object again.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance;
			string key = type.FullName + "|" + path.ToLowerInvariant();
			Object found;
			if (s_Cache.TryGetValue(key, out found) && found)
				return found;
			string last = path.Substring(path.LastIndexOf('/') + 1);
			string file = FindFile(path);
			if (file != null && (systemTypeInstance.IsAssignableFrom(typeof(TextAsset))))
			{
				TextAsset ta = new TextAsset();
				ta.name = Path.GetFileNameWithoutExtension(file);
				ta.text = File.ReadAllText(file);
				found = ta;
			}
			else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract || type == typeof(Transform))
					return null;
				GameObject go = new GameObject(last);
				go.m_Asset = true;
				go.m_Blank = true;
				found = type == typeof(GameObject) ? (Object)go : go.AddComponent(type);
			}
			else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(TextAsset))
			{
				found = (Object)Activator.CreateInstance(type, true);
				found.name = last;
			}
			else
			{
				return null;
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
			s_Cache[typeof(GameObject).FullName + "|" + path.ToLowerInvariant()] = prefab;
		}

		internal static void Clear()
		{
			s_Cache.Clear();
		}
	}
}
