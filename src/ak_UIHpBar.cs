/*
 * Draws a fill bar with an optional trailing bar and an hp label. A gain snaps both bars, while a
 * loss snaps the main bar and the trailing bar eases down to it in damageC.
 */
using UnityEngine;
using System.Collections;

public class ak_UIHpBar : MonoBehaviour {

	[SerializeField] private UISprite sp;
	[SerializeField] private UISprite spFollow;
	[SerializeField] private UILabel hpPerc;

    private float mHp;
    private float mMaxHp;

    private float mPercent = 1f;

    /// <summary>
    /// Clamped to 0..1, and the bar redraws only when the value actually changes.
    /// </summary>
    public float percent {
        get { return mPercent; }
        set {
            float val = Mathf.Clamp01(value);
            if( mPercent != val ) {
                mPercent = val;
                ForceUpdate();
            }
        }
    }

    public float hp {
        get { return mHp; }
        set {
            // Clamped to 0..MaxHP, and the percentage follows as hp / MaxHP; for example 30 of 120
            // gives 0.25.
            mHp = Mathf.Clamp( value, 0, mMaxHp );
            mPercent = 1.0f * mHp / mMaxHp;
            ForceUpdate();
        }
    }

    public float MaxHP {
        get { return mMaxHp; }
        // Refills hp but does not redraw; the bar changes on the next hp or percent assignment.
        set { mMaxHp = value; mHp = mMaxHp; }
    }

    void ForceUpdate() {
        // Comparing with the main sprite's current fill tells a gain from a loss.
        if(mPercent >= sp.fillAmount) {
        	// A running trail would write its older, lower target after this.
        	StopCoroutine( "damageC" );
        	sp.fillAmount = mPercent;
			if(spFollow != null) {
				spFollow.fillAmount = mPercent;
			}
        }
        else {
	        if( spFollow != null ) {
				AnimDamage( mPercent );
	        }
	        else {
	            sp.fillAmount = mPercent;
	        }
        }

        // The label shows raw values such as "30/120" and is skipped while MaxHP is 0.
        if( hpPerc != null && mMaxHp != 0 ) {
            hpPerc.text = mHp + "/" + mMaxHp;
        }
    }


	public void AnimDamage( float target ) {
		StopCoroutine( "damageC" );
		StartCoroutine( "damageC", target );
	}
	
	IEnumerator damageC( float target ) {
		if( spFollow == null ) {
			yield break;
		}
		sp.fillAmount = target;
		while( spFollow.fillAmount - sp.fillAmount > 0.01f ) {
			// The easing depends on frame rate: at 60 fps the trail closes about 6.7% of the
			// remaining gap per frame, then snaps once it is within 0.01.
			spFollow.fillAmount = Mathf.Lerp( spFollow.fillAmount, target, 4 * Time.deltaTime );
			yield return null;
		}
		spFollow.fillAmount = target;
	}


    /// <summary>
    /// Toggles the root sprite and both bars together.
    /// </summary>
    public void SetActive( bool active ) {
        GetComponent< UISprite >().enabled = active;
        sp.enabled = active;
        if( spFollow != null ) {
            spFollow.enabled = active;
        }
    }

}
