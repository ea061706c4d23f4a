// Stand-in for the engine's player loop; EngineHost is the host's API (not the engine's), used by the start program and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Drives the engine stand-in. Not part of the engine's API.
	///   Reset(persistentDataPath)  destroys every object (no script calls), resets Time, Input, the loaded level
	///                              name and QuitRequested, points PlayerPrefs at that folder and loads it.
	///   Frame(dt)                  one frame: Start of new scripts, FixedUpdate, trigger contacts, Update, coroutines, NavMeshAgents,
	///                              LateUpdate, renderers' OnBecameVisible/OnBecameInvisible, destroys, end-of-frame
	///                              coroutines, pending level loads.
	///                              Time.time advances by dt * timeScale, realtimeSinceStartup by dt.
	///   Run(seconds, step)         frames of `step` until `seconds` have passed (stops early on Application.Quit).
	///   SceneLoaded                fired by Application.LoadLevel/LoadLevelAsync after the old scene is unloaded and
	///                              loadedLevelName is set: the host creates that scene's objects here. LoadLevel outside
	///                              a frame loads at once; inside a frame, and LoadLevelAsync always, at the frame's end.
	///   QuitRequested              set by Application.Quit.
	///   EditMode                   while set, objects that become active get no Awake or OnEnable (the editor's edit
	///                              mode), so their scripts never run (Start and later messages need Awake).
	///   KeyUp(key)                 Input.GetKeyUp(key) is true during the next frame only.
	///   Roots()                    the root objects of the scene (active or not; no templates).
	///   AddPrefab(path, go)        the host's stand-in for a prefab shipped under Resources: go (built inactive) becomes an
	///                              active template outside the scene that Resources.Load(path) returns.
	/// To build a scene the way the engine loads one, create its objects inactive, then activate them.
	/// </summary>
	public static class EngineHost
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly List<KeyValuePair<string, AsyncOperation>> s_PendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		internal static int s_FrameCount;
		static bool s_InFrame;

		public static event Action<string> SceneLoaded;
		public static bool QuitRequested { get; internal set; }
		public static bool EditMode;

		public static void Reset(string persistentDataPath)
		{
			foreach (GameObject g in s_Objects)
			{
				g.m_Destroyed = true;
				foreach (Component c in g.m_Components)
					c.m_Destroyed = true;
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_DestroyQueue.Clear();
			s_PendingLoads.Clear();
			s_FrameCount = 0;
			s_InFrame = false;
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.unscaledDeltaTime = 0f;
			Time.realtimeSinceStartup = 0f;
			Time.timeScale = 1f;
			Input.Clear();
			Resources.Clear();
			Application.loadedLevelName = "";
			QuitRequested = false;
			Directory.CreateDirectory(persistentDataPath);
			Application.persistentDataPath = persistentDataPath;
			PlayerPrefs.Open(persistentDataPath);
		}

		public static void Frame(float dt)
		{
			s_InFrame = true;
			s_FrameCount++;
			Time.deltaTime = dt * Time.timeScale;
			Time.unscaledDeltaTime = dt;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += dt;
			Input.BeginFrame();

			MonoBehaviour[] all = s_Behaviours.ToArray();
			foreach (MonoBehaviour mb in all)
			{
				if (Runs(mb) && !mb.m_Started)
				{
					mb.m_Started = true;
					Call(mb, "Start");
				}
			}
			CallAll(all, "FixedUpdate");
			Physics.Step();
			CallAll(all, "Update");
			RunCoroutines(false);
			foreach (GameObject g in s_Objects.ToArray())
			{
				if (!g.IsLive)
					continue;
				foreach (Component c in g.m_Components.ToArray())
				{
					NavMeshAgent agent = c as NavMeshAgent;
					if (!(agent is null) && agent.m_Enabled && !agent.m_Destroyed)
						agent.Tick(Time.deltaTime);
				}
			}
			CallAll(all, "LateUpdate");
			foreach (Object o in FindAll(typeof(Renderer)))
			{
				Renderer r = (Renderer)o;
				bool seen = r.isVisible;
				if (seen != r.m_WasVisible)
				{
					r.m_WasVisible = seen;
					r.gameObject.SendMessage(seen ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
				}
			}
			FlushDestroys();
			RunCoroutines(true);
			FlushDestroys();
			s_InFrame = false;
			while (s_PendingLoads.Count > 0)
			{
				KeyValuePair<string, AsyncOperation> load = s_PendingLoads[0];
				s_PendingLoads.RemoveAt(0);
				LoadNow(load.Key, load.Value);
			}
			Input.EndFrame();
		}

		public static void Run(float seconds, float step)
		{
			float left = seconds;
			while (left > 1e-6f && !QuitRequested)
			{
				float dt = Math.Min(step, left);
				Frame(dt);
				left -= dt;
			}
		}

		public static void AddPrefab(string path, GameObject prefab)
		{
			prefab.m_Asset = true;
			prefab.m_ActiveSelf = true;
			Resources.Add(path, prefab);
		}

		public static void KeyUp(KeyCode key)
		{
			Input.s_PendingUp.Add(key);
		}

		public static GameObject[] Roots()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject g in s_Objects)
			{
				if (g.m_Transform.m_Parent is null && !g.m_Asset)
					list.Add(g);
			}
			return list.ToArray();
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.m_Destroyed && mb.m_Enabled && mb.m_Awoken && mb.m_GameObject.IsLive;
		}

		static void CallAll(MonoBehaviour[] all, string method)
		{
			foreach (MonoBehaviour mb in all)
			{
				if (mb.m_Started && Runs(mb))
					Call(mb, method);
			}
		}

		// An exception thrown by a script called from the loop is printed and the loop goes on.
		internal static void LogException(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			Console.WriteLine("Exception: " + e);
		}

		// A parameterless method (or, when oneArg, one taking a single argument) of that name, in any
		// access, declared on the type or a base script type, as the engine finds its messages.
		internal static MethodInfo FindMethod(Type type, string name, bool oneArg)
		{
			string key = type.FullName + ":" + name + ":" + oneArg;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.GetParameters().Length;
					if (m.Name == name && !m.ContainsGenericParameters && (n == 0 || (oneArg && n == 1)))
					{
						found = m;
						if (n == 0)
							break;
					}
				}
			}
			s_Methods[key] = found;
			return found;
		}

		internal static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(mb, args);
			}
			catch (Exception e)
			{
				LogException(e);
				return null;
			}
		}

		// Calls a lifecycle message; a Start that returns IEnumerator runs as a coroutine.
		internal static void Call(MonoBehaviour mb, string method)
		{
			MethodInfo m = FindMethod(mb.GetType(), method, false);
			if (m == null)
				return;
			IEnumerator routine = Invoke(mb, m, null) as IEnumerator;
			if (routine != null)
				StartCoroutine(mb, routine, method);
		}

		// The object just became active in the scene: Awake (once) and OnEnable for each script; none in edit mode.
		internal static void BecameLive(GameObject go)
		{
			if (EditMode)
				return;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb is null || mb.m_Destroyed)
					continue;
				if (!go.IsLive)
					return;
				if (!mb.m_Awoken)
				{
					mb.m_Awoken = true;
					Call(mb, "Awake");
				}
				if (mb.m_Enabled && !mb.m_EnableNotified && !mb.m_Destroyed && go.IsLive)
				{
					mb.m_EnableNotified = true;
					Call(mb, "OnEnable");
				}
			}
		}

		// The object is no longer active in the scene: its coroutines stop, OnDisable for enabled scripts.
		internal static void BecameDead(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb is null)
					continue;
				StopCoroutines(mb);
				if (mb.m_EnableNotified)
				{
					mb.m_EnableNotified = false;
					Call(mb, "OnDisable");
				}
			}
		}

		// Applies a change that may activate or deactivate the object and those below it.
		internal static void ChangeActivation(GameObject go, Action change)
		{
			List<GameObject> tree = go.Subtree();
			bool[] was = new bool[tree.Count];
			for (int i = 0; i < tree.Count; i++)
				was[i] = tree[i].IsLive;
			change();
			for (int i = 0; i < tree.Count; i++)
			{
				bool now = tree[i].IsLive;
				if (now && !was[i])
					BecameLive(tree[i]);
				else if (!now && was[i])
					BecameDead(tree[i]);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null)
				return null;
			if (!owner.m_GameObject.IsLive)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Method = method;
			co.m_Stack.Push(routine);
			s_Coroutines.Add(co);
			co.Step();
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_Coroutines)
			{
				if (ReferenceEquals(c.m_Owner, owner))
					c.m_Done = true;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done)
					continue;
				if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.IsLive)
					c.m_Done = true;
				else if (c.Ready(endOfFrame))
					c.Step();
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		static void FlushDestroys()
		{
			while (s_DestroyQueue.Count > 0)
			{
				Object[] batch = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (Object o in batch)
					DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o is null || o.m_Destroyed)
				return;
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if (!(go is null))
			{
				List<GameObject> tree = go.Subtree();
				foreach (GameObject g in tree)
				{
					if (g.IsLive)
						BecameDead(g);
				}
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_Components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (!(mb is null) && mb.m_Awoken && !mb.m_Destroyed)
							Call(mb, "OnDestroy");
					}
				}
				Transform t = go.m_Transform;
				if (!(t.m_Parent is null))
					t.m_Parent.m_Children.Remove(t);
				t.m_Parent = null;
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_Components)
						Unregister(c);
					g.m_Destroyed = true;
					s_Objects.Remove(g);
				}
			}
			else if (!(comp is null))
			{
				if (comp is Transform)
					return;
				MonoBehaviour mb = comp as MonoBehaviour;
				if (!(mb is null))
				{
					StopCoroutines(mb);
					if (mb.m_EnableNotified)
					{
						mb.m_EnableNotified = false;
						Call(mb, "OnDisable");
					}
					if (mb.m_Awoken)
						Call(mb, "OnDestroy");
				}
				comp.m_GameObject.m_Components.Remove(comp);
				Unregister(comp);
			}
			else
			{
				o.m_Destroyed = true;
			}
		}

		static void Unregister(Component c)
		{
			c.m_Destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (!(mb is null))
			{
				s_Behaviours.Remove(mb);
				StopCoroutines(mb);
			}
		}

		internal static void RequestLoad(string name, AsyncOperation op)
		{
			if (!s_InFrame && op == null)
				LoadNow(name, null);
			else
				s_PendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
		}

		// Unloads every scene root not kept by DontDestroyOnLoad, then lets the host build the new scene.
		static void LoadNow(string name, AsyncOperation op)
		{
			foreach (GameObject g in Roots())
			{
				if (!g.m_DontDestroy)
					DestroyNow(g);
			}
			Application.loadedLevelName = name;
			if (SceneLoaded != null)
			{
				try
				{
					SceneLoaded(name);
				}
				catch (Exception e)
				{
					LogException(e);
				}
			}
			if (op != null)
			{
				op.progress = 1f;
				op.isDone = true;
			}
		}

		// Live objects and components of the type, in creation order.
		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject g in s_Objects.ToArray())
			{
				if (!g.IsLive)
					continue;
				if (type.IsInstanceOfType(g))
					yield return g;
				foreach (Component c in g.m_Components.ToArray())
				{
					if (type.IsInstanceOfType(c) && !c.m_Destroyed)
						yield return c;
				}
			}
		}
	}
}
