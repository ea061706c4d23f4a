using UnityEngine;
using jalriNor.Unity;

/// <summary>
/// Camera rig of the main-menu 3D backdrop: turns slowly around its y axis while rotate is set, and
/// holds the SimpleBlurEffect that the menu screens switch.
/// </summary>
public class ak_DisplaySceneCamreRot : SingletonScript<ak_DisplaySceneCamreRot>
{
	public bool rotate;
	public float Speed = 5f;

	void Update()
	{
		if (rotate)
		{
			transform.Rotate(0, Speed * Time.deltaTime, 0);
		}
	}
}
