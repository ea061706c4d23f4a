/*
 * Spins the object about its local x axis at 110 degrees per second while Rotate is set.
 */
using UnityEngine;

public class ak_VehicleWheel : MonoBehaviour {
    bool rotate = false;
	public bool Rotate
    {
        set { rotate = value; }
        get { return rotate; }
    }

	// Update is called once per frame
	void Update () {
        if (!rotate)
            return;
        transform.Rotate(new Vector3(Time.deltaTime * 110, 0, 0));
	}
}
