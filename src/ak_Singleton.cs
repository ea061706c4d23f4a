/// <summary>
/// Game-side lazy singleton: the single T is made on the first Instance() call and kept for the
/// whole run, across scene loads.
/// </summary>
public class ak_Singleton<T> where T : class, new()
{
	private static T instance;

	public static T Instance()
	{
		if (instance == null)
		{
			instance = new T();
		}
		return instance;
	}
}
