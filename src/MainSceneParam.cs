/// <summary>
/// Parameter of the Main scene: the screen to open ("stagemap", "upgrade", anything else the
/// menu), a dialog to open over it ("energy" or empty) and the stage just cleared, whose stamp the
/// stage map plays once.
/// </summary>
public class MainSceneParam
{
	private string nextState;
	private string dialogState;
	private string currentCleared;

	public MainSceneParam(string nextState, string dialogState, string currentCleared)
	{
		this.nextState = nextState;
		this.dialogState = dialogState;
		this.currentCleared = currentCleared;
	}

	public string NextState
	{
		get { return nextState; }
	}

	public string DialogState
	{
		get { return dialogState; }
	}

	public string CurrentCleared
	{
		get { return currentCleared; }
	}
}
