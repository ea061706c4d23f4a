// Stand-in for the engine's physics: Physics.Raycast against colliders' world boxes, trigger contacts
// (OnTriggerEnter) where a Rigidbody's collider comes to overlap another, Ray, RaycastHit, Collider, Bounds, Rigidbody (holds values, nothing simulated), ForceMode, LayerMask.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode
	{
		Acceleration = 5,
	}

	public struct LayerMask
	{
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Arrow", "Bow", "UIEffect" };

		int m_Mask;

		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(s_Names, layerName);
		}

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask m;
			m.m_Mask = intVal;
			return m;
		}
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin { get { return m_Origin; } }
		public Vector3 direction { get { return m_Direction; } }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Collider collider { get; internal set; }
	}

	/// <summary>A box: `center` and `size` in the object's space (a unit box by default); bounds is its world box.</summary>
	public class Collider : Component
	{
		internal bool m_Enabled = true;
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(center),
					new Vector3(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y), Math.Abs(s.z * size.z)));
			}
		}
	}

	/// <summary>Holds its values; nothing is simulated.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool useGravity { get; set; } = true;

		// Acceleration (the only mode): the velocity gains force * deltaTime.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			velocity = velocity + force * Time.deltaTime;
		}
	}

	public class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		// Pairs (a collider of an object with a Rigidbody, another collider) whose boxes overlapped at the last step.
		static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

		/// <summary>
		/// Trigger contacts, once a frame: each enabled collider of an object with a Rigidbody against every other
		/// enabled collider of an active object; when their world boxes start to overlap, both objects get
		/// OnTriggerEnter with the other's collider.
		/// </summary>
		internal static void Step()
		{
			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			Collider[] all = EngineHost.FindAll(typeof(Collider)).Cast<Collider>().Where(c => c.m_Enabled).ToArray();
			foreach (Collider a in all)
			{
				if (a.GetComponent<Rigidbody>() is null)
					continue;
				Bounds ab = a.bounds;
				foreach (Collider b in all)
				{
					Bounds bb = b.bounds;
					if (b == a || touching.Contains((b, a)) || !Overlap(ab, bb))
						continue;
					touching.Add((a, b));
					if (!s_Touching.Contains((a, b)) && !s_Touching.Contains((b, a)) && !a.m_Destroyed && !b.m_Destroyed)
					{
						a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
						b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			s_Touching = touching;
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y
				&& a.min.z <= b.max.z && b.min.z <= a.max.z;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		/// <summary>The nearest enabled collider of an active object on a layer in the mask whose world box the ray enters.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			Vector3 d = direction.normalized;
			if (d.x == 0f && d.y == 0f && d.z == 0f)
				return false;
			float best = maxDistance;
			Collider hit = null;
			foreach (Object o in EngineHost.FindAll(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (!c.m_Enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				Bounds b = c.bounds;
				float t;
				if (Enter(origin, d, b.min, b.max, out t) && t <= best)
				{
					best = t;
					hit = c;
				}
			}
			if (hit is null)
				return false;
			hitInfo.collider = hit;
			hitInfo.point = origin + d * best;
			return true;
		}

		// Slab test: the distance at which the ray enters the box (a ray starting inside does not hit it).
		static bool Enter(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t)
		{
			float near = 0f, far = float.PositiveInfinity;
			t = 0f;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
			bool inside = true;
			for (int i = 0; i < 3; i++)
			{
				if (os[i] < mins[i] || os[i] > maxs[i])
					inside = false;
				if (ds[i] == 0f)
				{
					if (os[i] < mins[i] || os[i] > maxs[i])
						return false;
					continue;
				}
				float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far)
					return false;
			}
			t = near;
			return !inside;
		}
	}
}
