/*
 * Enemy vehicle AI that links its child wheels and engine sound to the state machine. Entering
 * Walk or Move spins the wheels and starts the sound, and leaving those states stops both.
 * Entering Dead waits three seconds, then deactivates the vehicle.
 */
using jalriNor.Unity;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ak_SimpleCarAI : ak_TriggeredAI {
	
	private ak_VehicleWheel[] wheels; 
	
	protected override void Awake () 
	{
		base.Awake ();
		
		wheels = GetComponentsInChildren<ak_VehicleWheel> ();
	}
	
	public override void WakeUp () 
	{
		base.WakeUp();
	
		ResetState(CharacterStateEnum.Idle);
	}
	
	public override IEnumerator StateEnter (ak_AIControllerBase<CharacterStateEnum>.ControllerFSMState state)
	{
		// Once the previous state was Dead, later entries are ignored, so a dead vehicle cannot
		// restart its wheels.
		if (fsmMachine.LastEnum != CharacterStateEnum.Dead) {
			
			currentEnum = state.enumValue;
			
			switch (state.enumValue) {
					
				case CharacterStateEnum.Dead:
					
					yield return new WaitForSeconds(3.0f);
		
					gameObject.SetActiveRecursively(false);
				break;
				
				case CharacterStateEnum.Walk:
				case CharacterStateEnum.Move:
					
					activeWheels(true);
				break;
			} 
		}
		
		yield return null;
	}
	
	public override IEnumerator StateExit (ak_AIControllerBase<CharacterStateEnum>.ControllerFSMState state)
	{
		switch (state.enumValue) {
			case CharacterStateEnum.Walk:
			case CharacterStateEnum.Move:
				activeWheels(false);
			break;
		} 
		
		yield return null;
	}
	
	/// <summary>
	/// Left empty and without a base call, so a hit produces no effect here.
	/// </summary>
	public override void HittedEffect () {
	}
	
	private void activeWheels(bool active) {
		for(int i = 0; i < wheels.Length; i++) {	
			
			wheels[i].Rotate = active;
		}
		if(active) {
			SingletonScript<SoundManager>.Instance.PlayEffect("enemy_jeep");
		} else {
			SingletonScript<SoundManager>.Instance.StopEffect("enemy_jeep");	
		}
	}
	
}
