using System;
using System.Reflection;

namespace jalriNor.Cs
{
	public static class ClassHelper
	{
		/// <summary>
		/// Returns the value of the public field or property called name, boxed, or null when obj
		/// has neither.
		/// </summary>
		public static object GetValue(object obj, string name)
		{
			Type type = obj.GetType();
			FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
			if (field != null)
			{
				return field.GetValue(obj);
			}
			PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (property != null)
			{
				return property.GetValue(obj, null);
			}
			return null;
		}
	}
}
