using UnityEngine;

/// <summary>
/// Cubic Bezier curve through p0..p3 in UI space.
/// </summary>
public class ak_UIBezier
{
	private Vector3 p0;
	private Vector3 p1;
	private Vector3 p2;
	private Vector3 p3;

	public ak_UIBezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
	{
		this.p0 = p0;
		this.p1 = p1;
		this.p2 = p2;
		this.p3 = p3;
	}

	/// <summary>
	/// Point at t in 0..1 (clamped): t = 0 gives p0, t = 1 gives p3.
	/// </summary>
	public Vector3 GetPointAtTime(float t)
	{
		t = Mathf.Clamp01(t);
		float u = 1 - t;
		return u * u * u * p0 + 3 * u * u * t * p1 + 3 * u * t * t * p2 + t * t * t * p3;
	}
}
