// Stand-in for the engine's Camera: keeps its settings and projects points through a pinhole
// model (its transform, vertical field of view and the screen's size); renders nothing.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public int cullingMask = -1;

		public float fov
		{
			get { return fieldOfView; }
			set { fieldOfView = value; }
		}

		// The camera on the active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go != null ? go.GetComponent<Camera>() : null;
			}
		}

		float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

		// Half the view height at one unit in front of the camera.
		float halfHeight { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		// x and y from 0 to 1 across the view, z the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = halfHeight * local.z;
			return new Vector3(0.5f + 0.5f * local.x / (h * aspect), 0.5f + 0.5f * local.y / h, local.z);
		}

		// Whether an enabled camera on an active object that renders the layer has the point in its view.
		internal static bool Sees(Vector3 position, int layer)
		{
			foreach (Object o in EngineHost.FindAll(typeof(Camera)))
			{
				Camera c = (Camera)o;
				if (!c.enabled || (c.cullingMask & (1 << layer)) == 0)
					continue;
				Vector3 v = c.WorldToViewportPoint(position);
				if (v.z > 0f && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f)
					return true;
			}
			return false;
		}

		// x and y in pixels from the bottom left, z the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		// The point at distance z in front of the camera under the given pixel.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float vx = Screen.width > 0 ? position.x / Screen.width : 0.5f;
			float vy = Screen.height > 0 ? position.y / Screen.height : 0.5f;
			float h = halfHeight * position.z;
			Vector3 local = new Vector3((vx - 0.5f) * 2f * h * aspect, (vy - 0.5f) * 2f * h, position.z);
			return transform.rotation * local + transform.position;
		}
	}
}
