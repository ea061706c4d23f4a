// Stand-in for the engine's Renderer, TrailRenderer and SkinnedMeshRenderer: they hold their
// material and enabled flag and draw nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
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

		// Nothing is culled: an enabled renderer on an active object counts as seen.
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class TrailRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}
}
