// Stand-in for the engine's UnityEngine.Object: names, destruction (null once destroyed), cloning and finding.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable SYSLIB0050 // the serialization flags tell which fields the engine copies

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal string m_Name;
		[NonSerialized] internal bool m_Destroyed;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// A destroyed object compares equal to null, as in the engine.
		static bool Compare(Object a, Object b)
		{
			bool aNull = a is null, bNull = b is null;
			if (aNull && bNull)
				return true;
			if (bNull)
				return a.m_Destroyed;
			if (aNull)
				return b.m_Destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object x, Object y) { return Compare(x, y); }
		public static bool operator !=(Object x, Object y) { return !Compare(x, y); }
		public static implicit operator bool(Object exists) { return !Compare(exists, null); }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o is null && other != null)
				return false;
			return Compare(this, o);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>Destroyed at the end of the current (or next) frame.</summary>
		public static void Destroy(Object obj)
		{
			if (!(obj is null) && !obj.m_Destroyed)
				EngineHost.s_DestroyQueue.Add(obj);
		}

		/// <summary>Destroyed at once, as in the editor's edit mode.</summary>
		public static void DestroyImmediate(Object obj)
		{
			EngineHost.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).m_GameObject : (GameObject)target;
			go.m_Transform.root.gameObject.m_DontDestroy = true;
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, false, default(Vector3), default(Quaternion));
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EngineHost.FindAll(type))
				return o;
			return null;
		}

		/// <summary>Objects of the type on active objects in the scene (not templates).</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in EngineHost.FindAll(typeof(T)))
				list.Add((T)o);
			return list.ToArray();
		}

		// Instantiate: a game object (or a component's game object) is copied with its whole hierarchy and
		// the serialized field values of its components; references into the copied hierarchy are remapped
		// to the copies. Other objects (materials, text) are copied member by member.
		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			Component srcComp = original as Component;
			GameObject src = srcComp is null ? original as GameObject : srcComp.m_GameObject;
			if (src is null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(src, map, pairs);
			root.name = src.name + "(Clone)";
			Transform rt = root.m_Transform;
			rt.m_LocalPosition = place ? position : src.m_Transform.position;
			rt.m_LocalRotation = place ? rotation : src.m_Transform.rotation;
			foreach (KeyValuePair<Component, Component> p in pairs)
				p.Value.CopyFrom(p.Key, map);
			foreach (GameObject g in root.Subtree())
			{
				if (g.IsLive)
					EngineHost.BecameLive(g);
			}
			return srcComp is null ? (Object)root : map[srcComp];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.m_Blank = src.m_Blank;
			go.m_Tag = src.m_Tag;
			go.layer = src.layer;
			map[src] = go;
			Transform st = src.m_Transform, t = go.m_Transform;
			map[st] = t;
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform)
					continue;
				Component n = go.AddComponentInternal(c.GetType(), false, false);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in st.m_Children)
			{
				GameObject cg = CloneTree(child.m_GameObject, map, pairs);
				cg.m_Transform.m_Parent = t;
				t.m_Children.Add(cg.m_Transform);
			}
			return go;
		}

		// Field copy the way the engine serializes: for script types public fields and [SerializeField]
		// ones; for the engine's own types every field not marked [NonSerialized].
		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral)
						continue;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
						continue;
					object v;
					if (CopyValue(f.GetValue(src), map, depth, engine, out v))
						f.SetValue(dst, v);
				}
			}
		}

		static bool CopyValue(object v, Dictionary<Object, Object> map, int depth, bool engine, out object result)
		{
			result = v;
			if (v == null || v is string)
				return true;
			Object o = v as Object;
			if (!(o is null))
			{
				Object mapped;
				if (map.TryGetValue(o, out mapped))
					result = mapped;
				return true;
			}
			Type t = v.GetType();
			if (t.IsValueType)
				return true;
			if (v is Array)
			{
				Array a = (Array)v;
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					if (CopyValue(a.GetValue(i), map, depth, engine, out e))
						na.SetValue(e, i);
				}
				result = na;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
				{
					object e;
					nl.Add(CopyValue(item, map, depth, engine, out e) ? e : null);
				}
				result = nl;
				return true;
			}
			bool plainSerializable = (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
			if (plainSerializable && depth < 7)
			{
				object n = Activator.CreateInstance(t, true);
				CopyFields(v, n, map, depth + 1);
				result = n;
				return true;
			}
			// Not serialized by the engine: a script keeps its own initial value; engine internals share it.
			return engine;
		}
	}
}
