// Stand-in for the engine's Renderer, TrailRenderer and SkinnedMeshRenderer: they hold their
// material and draw nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material shared;
		// A copy made by Instantiate shares the material until it reads its own.
		[System.NonSerialized] bool ownsMaterial;

		public Material sharedMaterial
		{
			get { return shared; }
			set { shared = value; ownsMaterial = false; }
		}

		// Like the engine, the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!ownsMaterial)
				{
					shared = shared != null ? new Material(shared) : new Material();
					ownsMaterial = true;
				}
				return shared;
			}
			set { sharedMaterial = value; }
		}

		// Seen on an active object whose position is inside the view of an enabled camera that
		// renders its layer.
		public bool isVisible { get { return gameObject.activeInHierarchy && Camera.Sees(transform.position, gameObject.layer); } }

		// What the frame loop last told the object (OnBecameVisible / OnBecameInvisible).
		[System.NonSerialized] internal bool m_WasVisible;
	}

	public class TrailRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}
}
