using UnityEngine;

/// <summary>
/// Ballistic flight of an arrow: whatever its ray strikes is handed to the arrow's OnTriggerEnter
/// and, with the arrow's collider, to the struck object's, as the engine does for a trigger contact,
/// with the arrow at the point struck.
/// </summary>
public class ak_PhysicalArrow : ak_BallisticObject
{
	/// <summary>
	/// True from AddForce until the arrow hits or is stopped.
	/// </summary>
	public bool Flying
	{
		get { return isActive; }
	}

	protected override void onRaycastHit(Collider other)
	{
		// The contact happens where the ray struck.
		transform.position = nextPos;
		// The arrow's own collider, for which the ray stands in (kept disabled on the prefab, so
		// that no ray strikes an arrow).
		Collider own = GetComponent<Collider>();
		SendMessage("OnTriggerEnter", other);
		other.SendMessage("OnTriggerEnter", own, SendMessageOptions.DontRequireReceiver);
	}
}
