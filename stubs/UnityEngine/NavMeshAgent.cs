// Stand-in for the engine's NavMeshAgent: walks the transform straight toward its destination at `speed` each frame.
using System;

namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		public bool updatePosition = true;
		public bool updateRotation = true;
		[NonSerialized] internal Vector3 m_Destination;
		[NonSerialized] internal bool m_HasPath;
		[NonSerialized] internal bool m_Stopped;

		public bool SetDestination(Vector3 target)
		{
			m_Destination = target;
			m_HasPath = true;
			return true;
		}

		/// <summary>Halts the agent on its path until Resume; a new destination does not resume it.</summary>
		public void Stop()
		{
			m_Stopped = true;
		}

		public void Resume()
		{
			m_Stopped = false;
		}

		/// <summary>Straight-line distance to the destination; 0 without one.</summary>
		public float remainingDistance
		{
			get { return m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; }
		}

		internal override void OnEnabledChanged()
		{
			m_HasPath = false;
		}

		internal void Tick(float dt)
		{
			if (!m_HasPath || m_Stopped)
				return;
			Vector3 pos = transform.position;
			Vector3 to = m_Destination - pos;
			float dist = to.magnitude;
			float step = Math.Min(speed * dt, dist - stoppingDistance);
			if (step <= 0f)
				return;
			if (updateRotation && (to.x != 0f || to.z != 0f))
				transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0f, to.z));
			if (updatePosition)
				transform.position = pos + to * (step / dist);
		}
	}
}
