/*
 * A MonoBehaviour holding only a private GUIStyle field.
 */
using UnityEngine;


public class ak_DebugInfo : MonoBehaviour {
	private GUIStyle style;
}
