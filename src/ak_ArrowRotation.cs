using UnityEngine;

/// <summary>
/// Spinning light behind a claimable reward; it turns while the component is enabled, in real time
/// so it also turns while the game is paused.
/// </summary>
public class ak_ArrowRotation : MonoBehaviour
{
	public float Speed = 60f;

	void Update()
	{
		transform.Rotate(0, 0, -Speed * RealTime.deltaTime);
	}
}
