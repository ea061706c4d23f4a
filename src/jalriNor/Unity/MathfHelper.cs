using UnityEngine;

namespace jalriNor.Unity
{
	public static class MathfHelper
	{
		/// <summary>
		/// Signed angle in degrees (-180..180) from one direction to another around an axis, both
		/// projected onto the plane normal to the axis; positive turns the way axis x from points.
		/// </summary>
		public static float AlignedAngle(Vector3 from, Vector3 to, Vector3 axis)
		{
			from = from - Vector3.Project(from, axis);
			to = to - Vector3.Project(to, axis);

			float angle = Vector3.Angle(from, to);

			return Vector3.Dot(axis, Vector3.Cross(from, to)) < 0 ? -angle : angle;
		}
	}
}
