using UnityEngine;

/// <summary>
/// Camera shake started by enabling the component; it shakes the local position for Duration
/// seconds with a fading amplitude, puts the camera back and disables itself.
/// </summary>
public class ak_CameraShakeEffect : MonoBehaviour
{
	public float Duration = 0.5f;
	public float Amplitude = 0.2f;

	private float elapsed;
	private Vector3 originalPos;

	void OnEnable()
	{
		elapsed = 0;
		originalPos = transform.localPosition;
	}

	void OnDisable()
	{
		transform.localPosition = originalPos;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed >= Duration)
		{
			enabled = false;
			return;
		}
		float amount = Amplitude * (1 - elapsed / Duration);
		transform.localPosition = originalPos + Random.insideUnitSphere * amount;
	}
}
