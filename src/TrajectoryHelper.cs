/*
 * Finds the point a bow should aim at so that a projectile of fixed speed under gravity G reaches
 * the target.
 */
using UnityEngine;

public class TrajectoryHelper
{
	public static Vector3 CalcAimPoint(Vector3 bowPosition, Vector3 targetPoint, 
	                                   float velocity, float G,float range, float lerpRate)
	{	
		//calc base ray line
		Vector3 baseLine = new Vector3(targetPoint.x, bowPosition.y, targetPoint.z) - bowPosition;
		// Rotates the horizontal bow-to-target direction onto +Z, turning the shot into a 2D
		// problem with distance in z and height in y.
		Quaternion quat = Quaternion.FromToRotation(baseLine, Vector3.forward);
		
		//convert to relative coord
		Vector3 localTargetPoint = quat * (targetPoint-bowPosition);
		//limit arrow end point to trajectory range
		if(localTargetPoint.magnitude > range*lerpRate)
		{
			// Targets farther than range times lerpRate are pulled in along the same direction to
			// that distance.
			localTargetPoint = range*lerpRate*localTargetPoint.normalized;
		}
		
		//calc launch v & theta
		float launchV = velocity;
		float X = localTargetPoint.z;
		float Y = localTargetPoint.y;
		
		Vector2 launchParams = CalcLaunchTheta(X, Y, launchV, G);
		
		//reconv back to world coord
		quat = Quaternion.Inverse(quat);
		// The aim point lies along the launch direction at the same horizontal distance X, so its
		// height is tan(theta) times X.
		float yOffset = Mathf.Tan(launchParams.x)*X;
		Vector3 worldAimPoint = quat * new Vector3(0.0f, yOffset, X) + bowPosition;
		return worldAimPoint;
	}
		
	public static Vector2 CalcLaunchTheta(float X, float Y, float V, float G)
	{
		//G eq 0, linear model
		if(G == 0)
		{
			float linearTheta = Mathf.Atan(Y/X);
			float linearTime = (Y/Mathf.Sin(linearTheta))/V;
			return new Vector2(linearTheta, linearTime);
		}

		//calc theta & time
		float discriminant = Mathf.Pow(V,4.0f) - G*(G*X*X - 2.0f*Y*V*V);
		
		// A negative discriminant means this speed cannot reach the point, so a zero angle and
		// time are returned.
		if(discriminant < 0)
		{
			return Vector2.zero;
		}
			
		float theta = Mathf.Atan((-V*V + Mathf.Sqrt(discriminant))/(G*X));
		float theta2 = Mathf.Atan((-V*V - Mathf.Sqrt(discriminant))/(G*X));
		// Of the two solutions, the lower angle is kept, giving the flatter shot.
		if(theta > theta2)
		    theta = theta2;

		float time = X/(V * Mathf.Cos(theta));

		return new Vector2(theta, time);
	}

}
