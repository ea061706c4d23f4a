using UnityEngine;

/// <summary>
/// Scales a pooled particle effect: ScaleSize multiplies the size it had when it was created, so
/// setting it again on reuse does not compound.
/// </summary>
public class ScaleParticles : MonoBehaviour
{
	private float scaleSize = 1f;
	private Vector3 baseScale;
	private bool inited;

	public float ScaleSize
	{
		get { return scaleSize; }
		set
		{
			init();
			scaleSize = value;
			transform.localScale = baseScale * scaleSize;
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
		baseScale = transform.localScale;
		inited = true;
	}
}
