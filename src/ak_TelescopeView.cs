using System.Collections;
using UnityEngine;
using jalriNor.Unity;

/// <summary>
/// Scope zoom of the main camera: zooming in divides the camera's normal field of view by
/// ZoomLevel, zooming out restores it. Unless immediate, the change takes ZoomTime seconds.
/// </summary>
public class ak_TelescopeView : MonoBehaviour
{
	public float ZoomTime = 0.5f;

	private float zoomLevel = 1f;
	private float normalFov = -1f;
	private bool zoomedIn;

	public float ZoomLevel
	{
		get { return zoomLevel; }
		set
		{
			zoomLevel = value;
			if (zoomedIn)
			{
				Zoom(true, true);
			}
		}
	}

	public void Zoom(bool zoomIn, bool immediately)
	{
		Camera cam = SingletonScript<ak_InGameManager>.Instance.GetMainCamera();
		if (normalFov < 0)
		{
			normalFov = cam.fov;
		}
		zoomedIn = zoomIn;
		float targetFov = zoomIn ? normalFov / zoomLevel : normalFov;

		StopCoroutine("zoomC");
		if (immediately)
		{
			cam.fov = targetFov;
		}
		else
		{
			StartCoroutine("zoomC", new object[] { cam, targetFov });
		}
	}

	IEnumerator zoomC(object[] args)
	{
		Camera cam = (Camera)args[0];
		float targetFov = (float)args[1];
		float startFov = cam.fov;
		float elapsed = 0;
		while (elapsed < ZoomTime)
		{
			elapsed += Time.deltaTime;
			cam.fov = Mathf.Lerp(startFov, targetFov, elapsed / ZoomTime);
			yield return null;
		}
		cam.fov = targetFov;
	}
}
