/*
 * Static game state: the current zone and stage index, plus a table from zone id to an ordered
 * list of stage ids, filled once in the static constructor.
 */
using System.Collections.Generic;
using jalriNor.Cs;

public class ak_GameContext
{
	public static int CurrentStageZoneId;

	public static int CurrentStageIndex;

	public static Dictionary<int, List<string>> StageIdList;

	static ak_GameContext()
	{
		CurrentStageZoneId = 0;
		CurrentStageIndex = 0;
		StageIdList = new Dictionary<int, List<string>>();
		StageIdList.Add(0, new List<string>
		{
			"s0",
			"s1",
			"s2",
			"s3"
		});
		// Zone 1 lists the same four ids as zone 0, in another order.
		StageIdList.Add(1, new List<string>
		{
			"s2",
			"s1",
			"s3",
			"s0"
		});
	}
}
