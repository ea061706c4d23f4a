// Stand-in for the engine's StaticBatchingUtility: with nothing drawn there is nothing to batch.
namespace UnityEngine
{
	public class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot)
		{
		}
	}
}
