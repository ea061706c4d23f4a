using UnityEngine;

public class ak_Reticle : ak_UIReticle {

	public GameObject LeftLine;
	public GameObject RightLine;
	public GameObject TopLine;
	public GameObject BottomLine;

	
	private UISprite leftSp;
	private UISprite rightSp;
	private UISprite topSp;
	private UISprite bottomSp;
	
	private float lineLengthScale = 0.5f;
	private float maxOffset = 256;
	private float minOffset = 128; 
	
	protected override void init()
	{
		base.init();
		
		// Horizontal lines are scaled on x and vertical lines on y, so only their length is
		// halved.
		LeftLine.transform.localScale = new Vector3(lineLengthScale, 1, 1);
		RightLine.transform.localScale = new Vector3(lineLengthScale, 1, 1);	
		TopLine.transform.localScale = new Vector3(1, lineLengthScale, 1);
		BottomLine.transform.localScale = new Vector3(1, lineLengthScale, 1);
		
		LeftLine.transform.localPosition = new Vector3(-maxOffset, 0 , 0);
		RightLine.transform.localPosition = new Vector3(maxOffset, 0 , 0);
		TopLine.transform.localPosition = new Vector3(0 , maxOffset, 0);
		BottomLine.transform.localPosition = new Vector3(0 , -maxOffset, 0);
		
		leftSp = LeftLine.GetComponent<UISprite>();
		rightSp = RightLine.GetComponent<UISprite>();
		topSp = TopLine.GetComponent<UISprite>();
		bottomSp = BottomLine.GetComponent<UISprite>();
	}
	
	public override void Drawing(float percent)
	{
		// Mathf.Lerp clamps percent to 0 through 1. For example, 0.25 gives 224, and 1 gives 128,
		// the closest the lines come to the centre.
		float target = Mathf.Lerp(maxOffset, minOffset, percent);
		LeftLine.transform.localPosition = new Vector3(-target, 0 , 0);
		RightLine.transform.localPosition = new Vector3(target, 0 , 0);
		TopLine.transform.localPosition = new Vector3(0 , target, 0);
		BottomLine.transform.localPosition = new Vector3(0 , -target, 0);
	}
	
	public override void ExitDraw()
	{
		LeftLine.transform.localPosition = new Vector3(-maxOffset, 0 , 0);
		RightLine.transform.localPosition = new Vector3(maxOffset, 0 , 0);
		TopLine.transform.localPosition = new Vector3(0 , maxOffset, 0);
		BottomLine.transform.localPosition = new Vector3(0 , -maxOffset, 0);
	}
	
	public override void FindEnemy(bool isFound)
	{

	}
}
