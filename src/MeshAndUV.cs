using UnityEngine;

/// <summary>
/// Mesh-based horizontal fill bar for the 3D HP bar: fillAmount 0..1 stretches the bar along its
/// local x from its full width, anchored at the left edge like a filled sprite.
/// </summary>
public class MeshAndUV : MonoBehaviour
{
	private float mFillAmount = 1f;
	private Vector3 fullScale;
	private Vector3 fullPosition;
	private bool inited;

	public float fillAmount
	{
		get { return mFillAmount; }
		set
		{
			mFillAmount = Mathf.Clamp01(value);
			apply();
		}
	}

	void Awake()
	{
		init();
	}

	private void init()
	{
		if (inited)
		{
			return;
		}
		fullScale = transform.localScale;
		fullPosition = transform.localPosition;
		inited = true;
	}

	private void apply()
	{
		init();
		Vector3 scale = fullScale;
		scale.x = fullScale.x * mFillAmount;
		transform.localScale = scale;
		// The left edge stays put: the centre moves left by half of the width removed.
		Vector3 pos = fullPosition;
		pos.x = fullPosition.x - 0.5f * (fullScale.x - scale.x);
		transform.localPosition = pos;
	}
}
