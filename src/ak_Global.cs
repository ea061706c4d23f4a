using UnityEngine;
using jalriNor.Excel;
using jalriNor.Unity;

/// <summary>
/// The chapter and stage the player picked on the stage map ("CHAPTER2", "stage12"). The object
/// outlives scene loads, so PlayingScene and the result screens read the selection made in Main.
/// </summary>
public class ak_Global : SingletonScript<ak_Global>
{
	public string CurrentChapterId;
	public string CurrentStageId;

	public override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// The config of the selected stage, or null when none is selected or the id is unknown.
	/// Stage ids are unique, so the chapter is not needed to find it.
	/// </summary>
	public StageConfig GetCurrStageConfig()
	{
		if (string.IsNullOrEmpty(CurrentStageId))
		{
			return null;
		}
		return ak_GameData.Instance.GetStageConfig(CurrentStageId);
	}
}
