using UnityEngine;

/// <summary>
/// Marker on a child collider (a body part, a piece of scenery) that points back to the entity
/// owning it, so hits on the part resolve to the entity (ak_BaseGameEntity.GetRealEntity).
/// </summary>
public class ak_ColliderObject : MonoBehaviour
{
	/// <summary>
	/// The owner, set on the prefab.
	/// </summary>
	public Transform parent;
}
