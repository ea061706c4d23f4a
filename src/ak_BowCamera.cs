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
			if (bowController == null)
			{
				// Without an assigned body the bow holder (first child) stands for it.
				bowController = transform.childCount > 0 ? transform.GetChild(0) : transform;
			}
			return bowController;
		}
	}
}
