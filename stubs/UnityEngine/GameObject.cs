// Stand-in for the engine's GameObject: names, tag, layer, active flags, hierarchy via Transform, components, finding.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> m_Components = new List<Component>();
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal string m_Tag = "Untagged";
		// A template loaded by Resources: outside the scene, never runs.
		[NonSerialized] internal bool m_Asset;
		// Part of a blank placeholder (missing art): missing children and components appear on demand.
		[NonSerialized] internal bool m_Blank;
		[NonSerialized] internal bool m_DontDestroy;

		public GameObject(string name)
		{
			m_Name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			EngineHost.s_Objects.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }

		public string tag
		{
			get { return m_Tag; }
			set { m_Tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return m_Tag == tag;
		}

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && (m_Transform.m_Parent is null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); }
		}

		/// <summary>Old form: reads as activeInHierarchy, writes as SetActive.</summary>
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		// In the running scene and active: its scripts get their calls.
		internal bool IsLive
		{
			get { return !m_Destroyed && activeInHierarchy && !m_Transform.root.m_GameObject.m_Asset; }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			EngineHost.ChangeActivation(this, () => m_ActiveSelf = value);
		}

		public void SetActiveRecursively(bool state)
		{
			EngineHost.ChangeActivation(this, () =>
			{
				foreach (GameObject g in Subtree())
					g.m_ActiveSelf = state;
			});
		}

		// This object and all below it, parents first.
		internal List<GameObject> Subtree()
		{
			List<GameObject> list = new List<GameObject>();
			AddSubtree(list);
			return list;
		}

		void AddSubtree(List<GameObject> list)
		{
			list.Add(this);
			foreach (Transform c in m_Transform.m_Children)
				c.m_GameObject.AddSubtree(list);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return AddComponentInternal(componentType, true, true);
		}

		internal Component AddComponentInternal(Type type, bool required, bool lifecycle)
		{
			if (type == typeof(Transform))
				return m_Transform;
			if (required)
			{
				foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				{
					if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null)
						AddComponentInternal(rc.m_Type0, true, lifecycle);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			// The engine's serializer gives a script's serialized list fields an empty list, never null.
			for (Type t = type; t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && !f.IsNotSerialized && !f.IsInitOnly
						&& (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && f.GetValue(c) == null)
						f.SetValue(c, Activator.CreateInstance(f.FieldType));
				}
			}
			c.m_GameObject = this;
			m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (!(mb is null))
			{
				EngineHost.s_Behaviours.Add(mb);
				if (lifecycle && IsLive)
					EngineHost.BecameLive(this);
			}
			return c;
		}

		// On a blank placeholder a missing component of a concrete type is added with default values.
		internal Component AddLenient(Type type)
		{
			if (!m_Blank || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters)
				return null;
			return AddComponent(type);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T)
					return (T)(object)c;
			}
			return (T)(object)AddLenient(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			return AddLenient(type);
		}

		public T GetComponentInChildren<T>()
		{
			foreach (GameObject g in Subtree())
			{
				if (!g.activeInHierarchy)
					continue;
				foreach (Component c in g.m_Components)
				{
					if (c is T)
						return (T)(object)c;
				}
			}
			return (T)(object)AddLenient(typeof(T));
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			foreach (GameObject g in Subtree())
			{
				if (!includeInactive && !g.activeInHierarchy)
					continue;
				foreach (Component c in g.m_Components)
				{
					if (c is T)
						list.Add((T)(object)c);
				}
			}
			return list.ToArray();
		}

		/// <summary>Calls the named method (no argument or one) on every script of this object.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (Component c in m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb is null || mb.m_Destroyed)
					continue;
				MethodInfo m = EngineHost.FindMethod(mb.GetType(), methodName, true);
				if (m == null)
					continue;
				received = true;
				EngineHost.Invoke(mb, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		/// <summary>By name among active objects in the scene; a name with '/' is a path from an object of the first name.</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			string rest = string.Join("/", parts, 1, parts.Length - 1);
			bool rootOnly = name.StartsWith("/");
			foreach (GameObject g in EngineHost.s_Objects.ToArray())
			{
				if (g.m_Name != parts[0] || !g.IsLive || (rootOnly && !(g.m_Transform.m_Parent is null)))
					continue;
				if (rest.Length == 0)
					return g;
				Transform t = g.m_Transform.Find(rest);
				if (!(t is null) && t.m_GameObject.IsLive)
					return t.m_GameObject;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in EngineHost.s_Objects)
			{
				if (g.m_Tag == tag && g.IsLive)
					return g;
			}
			return null;
		}

		// A new blank child (and the blank placeholder's way of meeting a path it does not have).
		internal static GameObject NewBlankChild(string name, Transform parent)
		{
			GameObject go = new GameObject(name);
			go.m_Blank = true;
			go.layer = parent.m_GameObject.layer;
			go.m_Transform.Reparent(parent, false);
			return go;
		}
	}
}
