/*
 * Health bar in world space with a main fill and an optional trailing fill. A rise in percent
 * snaps both fills. A drop snaps the main fill and lets the trailing fill ease down over frames.
 * The bar's scale grows with its squared distance from the Player-tagged object found at Start.
 */
using UnityEngine;
using System.Collections;

public class ak_HpBar3D : MonoBehaviour {
	/// <summary>
	/// The sp.
	/// </summary>
	[SerializeField]
	MeshAndUV sp = null;
    /// <summary>
    /// The sp following.
    /// </summary>
    [SerializeField]
    MeshAndUV spFollow = null;

	float mHp = 0;
	float mMaxHp = 0;
	private Transform player;
	
	private float mPercent = 1;
	void Start(){
		player = GameObject.FindGameObjectWithTag("Player").transform;
	}
	//description : the range of percent is [0, 1]
	public float percent
	{
		get { return mPercent; }
		set
		{
			float val = Mathf.Clamp01(value);

			if (mPercent != val)
			{
				mPercent = val;
				ForceUpdate();
			}
		}
	}
	public float hp{
		get{return mHp;}
		set{
			mHp = Mathf.Clamp(value, 0, mMaxHp);
			mPercent = 1 * mHp / mMaxHp;
			ForceUpdate();
		}
	}
	
	public float MaxHP{
		get{return mMaxHp;}
		set{
			mMaxHp = value;
			mHp = mMaxHp;
	    }
	}
	void ForceUpdate(){
		if (mPercent >= sp.fillAmount)
        {
            sp.fillAmount = mPercent;
            if (spFollow != null)
            {
                spFollow.fillAmount = mPercent;
            }
		}else if(spFollow != null){
            AnimDamage(mPercent);
		}else{
			sp.fillAmount = mPercent;
		}
	}
	public void AnimDamage(float target)
    {
		StopCoroutine("damageC");
		StartCoroutine("damageC", target);
	}
	IEnumerator damageC(float target){
		if(spFollow == null)
			yield break;
		sp.fillAmount = target;
		
		// Each frame moves the trailing fill 4 × deltaTime of the remaining way to the target,
		// stopping within 0.01 and then snapping.
		while(spFollow.fillAmount - sp.fillAmount > .01f){
			spFollow.fillAmount = Mathf.Lerp(spFollow.fillAmount, target, 4 * Time.deltaTime);
			yield return null;
		}
		
		spFollow.fillAmount = target;
	}
	
	void Update(){
		float distance = (Vector3.SqrMagnitude(player.position - transform.position));
		Vector3 vec = Vector3.one;
		
		// Squared distance is divided by 70², so at 35 units the scale is 1 + 5 × 0.25 = 2.25;
		// Lerp clamps, capping it at 6 beyond 70 units.
		vec = (1 + Mathf.Lerp(0, 5, distance / (70 * 70))) * vec;
		transform.localScale = vec;
	}
}
