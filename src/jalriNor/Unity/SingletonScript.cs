using UnityEngine;

namespace jalriNor.Unity
{
	/// <summary>
	/// MonoBehaviour singleton. Instance is the registered component, else one found in the scene,
	/// else a new GameObject named after T carrying it, which is kept across scene loads.
	/// </summary>
	public class SingletonScript<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					T found = Object.FindObjectOfType(typeof(T)) as T;
					if (found != null)
					{
						instance = found;
					}
					else
					{
						GameObject go = new GameObject(typeof(T).Name);
						DontDestroyOnLoad(go);
						instance = go.AddComponent<T>();
					}
				}
				return instance;
			}
		}

		/// <summary>
		/// Registers this component as the instance unless a live one is already registered.
		/// Overrides call it first.
		/// </summary>
		public virtual void Awake()
		{
			if (instance == null)
			{
				instance = this as T;
			}
		}
	}
}
