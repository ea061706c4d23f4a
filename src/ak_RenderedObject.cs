using UnityEngine;

/// <summary>
/// Added to an enemy's skinned mesh so the renderer's visibility callbacks reach the enemy: they
/// are passed on to Parent as the BecameVisible / BecameInvisible messages.
/// </summary>
public class ak_RenderedObject : MonoBehaviour
{
	public Transform Parent { get; set; }

	void OnBecameVisible()
	{
		Parent.SendMessage("BecameVisible");
	}

	void OnBecameInvisible()
	{
		Parent.SendMessage("BecameInvisible");
	}
}
