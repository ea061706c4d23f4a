/*
 * Shows OnSprite or OffSprite for a boolean state. Setting On refreshes both objects even when the
 * value is unchanged.
 */
using UnityEngine;

public class ak_UISwitch : MonoBehaviour {

	public GameObject OnSprite;

	public GameObject OffSprite;

	private bool m_isOn = true;

	public bool On
	{
		get
		{
			return m_isOn;
		}
		set
		{
			if (m_isOn != value)
			{
				m_isOn = value;
			}
			ForceUpdate();
		}
	}

	private void ForceUpdate()
	{
		if (OnSprite != null)
		{
			OnSprite.SetActiveRecursively(m_isOn);
		}
		if (OffSprite != null)
		{
			OffSprite.SetActiveRecursively(!m_isOn);
		}
	}

}
