/*
 * Swaps between the normal and pressed child objects as OnPress reports the press state, and hides
 * the pressed one on Start and on every enable.
 */
using UnityEngine;

public class ak_UIMenuButton : MonoBehaviour {
	
	public GameObject NormalState;
	
	public GameObject PressedState;
	
	// Use this for initialization
	void Start () {
		if (PressedState != null) 
			PressedState.SetActiveRecursively(false);
	}
	
	void OnEnable () {
		if (PressedState != null) 
			PressedState.SetActiveRecursively(false);
	}
	
	public void OnPress(bool pressed) {
		if (NormalState != null) 
			NormalState.SetActiveRecursively(!pressed);
		
		if (PressedState != null) 
			PressedState.SetActiveRecursively(pressed);
	}
}
