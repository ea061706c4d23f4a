using UnityEngine;

/// <summary>
/// Camera that draws the bow in the player's hands. Its first child holds the bow models (one
/// ak_ShootStrategy per arrow type); BowController is the bow body that wears the equipped bow's
/// material.
/// </summary>
public class ak_BowCamera : MonoBehaviour
{
	[SerializeField]
	private Transform bowController;

	public Transform BowController
	{
		get
		{
			return bowController;
		}
	}
}
