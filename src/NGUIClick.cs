using System;
using UnityEngine;

/// <summary>
/// Click relay on an NGUI button: the OnClick message the UI camera sends to the tapped object
/// raises onClick with the object and this component.
/// </summary>
public class NGUIClick : MonoBehaviour
{
	public Action<GameObject, object> onClick;

	void OnClick()
	{
		if (onClick != null)
		{
			onClick(gameObject, this);
		}
	}
}
