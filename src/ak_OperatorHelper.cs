using UnityEngine;
using System.Collections.Generic;

public static class ak_OperatorHelper
{
	private static Dictionary<string, int> operatorPriority = new Dictionary<string, int>(){
		{"=", 1},{">", 1},{"<", 1}, {">=", 1},{"<=", 1},
	};

	public static float precision = 0.00001f;

	public static bool PaserOperator(string op, float a, float b)
	{
		bool r = true;

		switch (op)
		{
		case "=" :
			r = Mathf.Abs(a-b) < precision;
			break;
		case ">" :
			r = (a > b);
			break;
		case "<" :
			r = (a < b);
			break;
		case ">=" :
			r = (a >= b);
			break;
		case "<=" :
			r = (a <= b);
			break;
		}

		return r;
	}
}
