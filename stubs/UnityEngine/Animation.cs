// Stand-in for the engine's legacy Animation: keeps clips by name; a played clip runs for its length (scaled time), a queued one after those playing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		ClampForever = 8,
	}

	public enum PlayMode
	{
		StopAll = 4,
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
	}

	/// <summary>A clip; blank placeholders last one second.</summary>
	public class AnimationClip : Object
	{
		public float frameRate = 30f;
		public float length { get; internal set; } = 1f;
	}

	public class AnimationState
	{
		internal AnimationClip m_Clip;
		internal bool m_Playing;
		internal float m_Start;
		internal List<Transform> m_Mixing = new List<Transform>();

		public string name { get; internal set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return m_Clip.length; } }

		public float time
		{
			get { return m_Playing ? Math.Max(0f, Time.time - m_Start) * speed : 0f; }
			set { m_Start = Time.time - (speed == 0f ? 0f : value / speed); }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		internal float EndTime
		{
			get { return speed == 0f ? float.PositiveInfinity : m_Start + length / speed; }
		}

		internal bool IsPlaying
		{
			get
			{
				if (!m_Playing || Time.time < m_Start)
					return false;
				WrapMode w = wrapMode == WrapMode.Default ? WrapMode.Once : wrapMode;
				return w != WrapMode.Once || time < length;
			}
		}

		/// <summary>
		/// Only records the transform, and no clip reads it, whereas Unity limits the state's
		/// animation to that transform and its children.
		/// </summary>
		public void AddMixingTransform(Transform mix)
		{
			m_Mixing.Add(mix);
		}
	}

	public class Animation : Behaviour
	{
		[NonSerialized] Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] { get { return State(name); } }

		public AnimationClip GetClip(string name)
		{
			AnimationState s = State(name);
			return s == null ? null : s.m_Clip;
		}

		// On a blank placeholder a missing clip appears as a blank one.
		AnimationState State(string name)
		{
			AnimationState s;
			if (name == null)
				return null;
			if (m_States.TryGetValue(name, out s))
				return s;
			if (!m_GameObject.m_Blank)
				return null;
			AnimationClip clip = new AnimationClip();
			clip.name = name;
			return Add(clip, name);
		}

		AnimationState Add(AnimationClip clip, string name)
		{
			AnimationState s = new AnimationState();
			s.m_Clip = clip;
			s.name = name;
			m_States[name] = s;
			return s;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			Add(clip, newName);
		}

		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame)
		{
			AnimationClip part = new AnimationClip();
			part.name = newName;
			part.frameRate = clip.frameRate;
			part.length = Math.Max(0, lastFrame - firstFrame) / clip.frameRate;
			Add(part, newName);
		}

		public bool Play(string animation)
		{
			return Begin(animation) != null;
		}

		/// <summary>
		/// fadeLength and mode are ignored, so the clip starts at full weight at once and every
		/// other clip stops, unlike Unity, which fades it in over fadeLength.
		/// </summary>
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			Begin(animation);
		}

		/// <summary>Starts once the others playing have ended.</summary>
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
		{
			AnimationState s = State(animation);
			if (s == null)
				return null;
			float start = Time.time;
			foreach (AnimationState o in m_States.Values)
			{
				if (o != s && o.IsPlaying)
					start = Math.Max(start, o.EndTime);
			}
			s.m_Playing = true;
			s.m_Start = start;
			return s;
		}

		// Plays the clip now and stops all others (StopAll, the only mode the scripts use).
		AnimationState Begin(string animation)
		{
			AnimationState s = State(animation);
			if (s == null)
				return null;
			foreach (AnimationState o in m_States.Values)
			{
				if (o != s)
					o.m_Playing = false;
			}
			s.m_Playing = true;
			s.m_Start = Time.time;
			return s;
		}

		/// <summary>
		/// Does nothing here; Unity applies the clips' current state to the animated objects.
		/// </summary>
		public void Sample()
		{
		}

		public void Stop()
		{
			foreach (AnimationState s in m_States.Values)
				s.m_Playing = false;
		}

		public void Stop(string name)
		{
			AnimationState s;
			if (m_States.TryGetValue(name, out s))
				s.m_Playing = false;
		}

		internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
		{
			base.CopyFrom(source, map);
			foreach (AnimationState s in ((Animation)source).m_States.Values)
			{
				AnimationState n = Add(s.m_Clip, s.name);
				n.speed = s.speed;
				n.layer = s.layer;
				n.wrapMode = s.wrapMode;
			}
		}
	}
}
