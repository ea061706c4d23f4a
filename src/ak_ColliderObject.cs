using UnityEngine;

/// <summary>
/// Marker on a child collider (a body part, a piece of scenery) that points back to the entity
/// owning it, so hits on the part resolve to the entity (ak_BaseGameEntity.GetRealEntity).
/// </summary>
public class ak_ColliderObject : MonoBehaviour
{
	/// <summary>
	/// The owner. When left unset it is the nearest ancestor that carries an ak_BaseGameEntity.
	/// </summary>
	public Transform parent;

	void Awake()
	{
		if (parent != null)
			return;
		for (Transform t = transform.parent; t != null; t = t.parent)
		{
			if (t.GetComponent<ak_BaseGameEntity>() != null)
			{
				parent = t;
				break;
			}
		}
	}
}
