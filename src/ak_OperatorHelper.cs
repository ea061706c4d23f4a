/*
 * Compares two floats by an operator string. "=" tests an absolute difference below precision, and
 * an unknown operator returns true.
 */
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
		bool result = true;

		switch (op)
		{
		case "=" :
			// So 1.000004 = 1.0 holds, while 1.0001 = 1.0 does not.
			result = Mathf.Abs(a-b) < precision;
			break;
		case ">" :
			result = (a > b);
			break;
		case "<" :
			result = (a < b);
			break;
		case ">=" :
			result = (a >= b);
			break;
		case "<=" :
			result = (a <= b);
			break;
		}

		return result;
	}
}
