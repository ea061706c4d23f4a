using UnityEngine;

/// <summary>
/// Added to an enemy's skinned mesh so the renderer's visibility callbacks reach the enemy: they
/// are passed on to Parent as the BecameVisible / BecameInvisible messages. A copy that came with a
/// cloned enemy (an Inifity spawn) has no Parent; the clone's Awake adds its own.
/// </summary>
public class ak_RenderedObject : MonoBehaviour
{
	public Transform Parent { get; set; }

	void OnBecameVisible()
	{
		if (Parent != null)
			Parent.SendMessage("BecameVisible");
	}

	void OnBecameInvisible()
	{
		if (Parent != null)
			Parent.SendMessage("BecameInvisible");
	}
}
