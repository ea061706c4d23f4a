using UnityEngine;

namespace jalriNor.Unity.GameObjects
{
	public static class GameObjectExtensions
	{
		/// <summary>
		/// The GameObject with this name, or a new empty one given the name.
		/// </summary>
		public static GameObject FindOrNew(this string name)
		{
			GameObject go = GameObject.Find(name);
			if (go == null)
			{
				go = new GameObject(name);
			}
			return go;
		}

		/// <summary>
		/// The T on this object, added when it has none.
		/// </summary>
		public static T GetComponentOrNew<T>(this GameObject go) where T : Component
		{
			T component = go.GetComponent<T>();
			if (component == null)
			{
				component = go.AddComponent<T>();
			}
			return component;
		}
	}
}
