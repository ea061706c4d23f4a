/*
 * Shows a value clamped to 0-1 as a sprite fill amount and a rounded percent label, redrawing only
 * when the clamped value changes. For example, 0.456 shows "46%".
 */
using UnityEngine;

public class ak_UIProgressBar : MonoBehaviour {

	[SerializeField]
	private UISprite sp;

	[SerializeField]
	private UILabel percent;

	private float mValue = 0f;

	public float value {
		
		get
		{
			return mValue;
		}
		
		set
		{
			float val = Mathf.Clamp01(value);
			
			if (mValue != val)
			{
				mValue = val;
				ForceUpdate();
			}
		}
	}

	private void ForceUpdate()
	{
		sp.fillAmount = mValue;
		if(percent != null)
			percent.text =  string.Empty + Mathf.Round (100f * mValue) + "%"; 
	}

	public void SetActive(bool active)
	{
		GetComponent<UISprite>().enabled = active;
		sp.enabled = active;
	}
}
