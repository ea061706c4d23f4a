using System;

namespace jalriNor.Cs
{
	/// <summary>
	/// One instance per type, made on first use by reflection, so a derived class may keep its
	/// constructor protected.
	/// </summary>
	public class Singleton<T> where T : class
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = (T)Activator.CreateInstance(typeof(T), true);
				}
				return instance;
			}
		}
	}
}
