/*
 * Stores a Vector3 as integers in thousandths and round-trips it through text such as
 * "V1500,-250,0".
 */
using UnityEngine;

[System.Serializable]
public class ak_Vector3
{
	private const string header = "V";
	
	public int x;
	public int y;
	public int z;
	public ak_Vector3(){}
	public ak_Vector3(Vector3 v)
	{
		// The cast truncates toward zero, so 1.2345 becomes 1234 and -0.0009 becomes 0.
		x = (int)(v.x*1000);
		y = (int)(v.y*1000);
		z = (int)(v.z*1000);
	}
	
	public ak_Vector3(string fakeString)
	{
		// Drops the leading "V" before splitting the three comma-separated values.
		fakeString = fakeString.Substring(header.Length);
		string[] values = fakeString.Split(',');
		x = int.Parse(values[0]);
		y = int.Parse(values[1]);
		z = int.Parse(values[2]);
	}
	
	public float getRealX(){return x/1000f;}
	public float getRealY(){return y/1000f;}
	public float getRealZ(){return z/1000f;}
	
	public override string ToString ()
	{
		return string.Format ("{0}{1},{2},{3}", header, x, y, z); 
	}
	
	public Vector3 ToVector3()
	{
		return new Vector3(getRealX(), getRealY(), getRealZ());
	}
}
