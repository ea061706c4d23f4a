// Stand-in for the engine's Component, Behaviour and MonoBehaviour (lifecycle calls and coroutines run by EngineHost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.m_Transform; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public override string name
		{
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }
		/// <summary>
		/// Unity's Component also offers GetComponents; this stub passes only these lookups on to
		/// its GameObject.
		/// </summary>
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.SendMessage(methodName, value, options); }

		// Instantiate copies this component's values onto its copy.
		internal virtual void CopyFrom(Component source, Dictionary<Object, Object> map)
		{
			CopyFields(source, this, map, 0);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				OnEnabledChanged();
			}
		}

		internal virtual void OnEnabledChanged()
		{
		}
	}

	/// <summary>
	/// Unlike Unity's MonoBehaviour, this stub has no Invoke, InvokeRepeating or CancelInvoke, so
	/// coroutines are the only way it schedules later calls.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Awoken;
		[NonSerialized] internal bool m_Started;
		// OnEnable has been called and OnDisable not yet.
		[NonSerialized] internal bool m_EnableNotified;

		internal override void OnEnabledChanged()
		{
			if (m_Destroyed || !m_Awoken || !m_GameObject.IsLive)
				return;
			if (m_Enabled && !m_EnableNotified)
			{
				m_EnableNotified = true;
				EngineHost.Call(this, "OnEnable");
			}
			else if (!m_Enabled && m_EnableNotified)
			{
				m_EnableNotified = false;
				EngineHost.Call(this, "OnDisable");
			}
		}

		/// <summary>Runs the routine to its first yield now, then on the frame loop. Nested IEnumerators run inline.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineHost.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EngineHost.FindMethod(GetType(), methodName, true);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = EngineHost.Invoke(this, m, m.GetParameters().Length == 1 ? new object[] { value } : null) as IEnumerator;
			return EngineHost.StartCoroutine(this, routine, methodName);
		}

		/// <summary>Stops every coroutine of this script started by that method name.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in EngineHost.s_Coroutines)
			{
				if (ReferenceEquals(c.m_Owner, this) && c.m_Method == methodName)
					c.m_Done = true;
			}
		}

		public void StopAllCoroutines()
		{
			EngineHost.StopCoroutines(this);
		}
	}
}
