/// <summary>
/// Parameter of PlayingScene: the level file to load (StageConfig.level_file).
/// </summary>
public class MySceneParam
{
	private string stageId;

	public MySceneParam(string stageId)
	{
		this.stageId = stageId;
	}

	public string StageId
	{
		get { return stageId; }
	}
}
