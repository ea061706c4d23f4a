/*
 * Spins its object about the z axis at 80 degrees per second of game time.
 */
using UnityEngine;

public class ak_SplitReticle : MonoBehaviour {

	private float rotSpeed = 80;
	
	void Start () {
	
	}
	
	void Update () {
		transform.Rotate(0, 0, -rotSpeed * Time.deltaTime);
	}
}
