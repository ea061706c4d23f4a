// Stand-in for the analytics logger: writes one log line per event.
using UnityEngine;

/// <summary>
/// Each public method writes "Flurry: " and its own name to the Unity log, plus a space and its
/// argument when that argument is not null.
/// </summary>
public class FlurryLogger : jalriNor.Cs.Singleton<FlurryLogger>
{
	void Log(string evt, object arg = null)
	{
		Debug.Log(arg == null ? "Flurry: " + evt : "Flurry: " + evt + " " + arg);
	}

	public void Money_Get(int amount) { Log("Money_Get", amount); }
	public void Money_Cost(int amount) { Log("Money_Cost", amount); }
	public void Crystal_Get(int amount) { Log("Crystal_Get", amount); }
	public void Crystal_Cost(int amount) { Log("Crystal_Cost", amount); }
	public void Tutorial_Start() { Log("Tutorial_Start"); }
	public void Tutorial_End() { Log("Tutorial_End"); }
	public void Level_Begin(string stageId) { Log("Level_Begin", stageId); }
	public void Level_Pass(string stageId) { Log("Level_Pass", stageId); }
	public void Level_Failed(string stageId) { Log("Level_Failed", stageId); }
	public void Level_Restart(string stageId) { Log("Level_Restart", stageId); }
	public void DailyBonus_Open() { Log("DailyBonus_Open"); }
	public void Achievement_Fin(string achievementId) { Log("Achievement_Fin", achievementId); }
	public void Arrow_Upgrade(string weaponId) { Log("Arrow_Upgrade", weaponId); }
	public void Bow_Upgrade(string weaponId) { Log("Bow_Upgrade", weaponId); }
	public void Upgrade_Open() { Log("Upgrade_Open"); }
}
