/*
 * Soldier AI variant that keeps its nav component disabled after Awake and every WakeUp. On death
 * it also calls OnDeath(false) on a parent ak_Enemy when one exists.
 */
using jalriNor.Unity;
using UnityEngine;


public class ak_SimpleDiverAI : ak_SimpleSoldierAINew
{
	
	public ak_SimpleDiverAI()
	{
		
	}
	
	protected override void Awake () 
	{
		base.Awake ();
		
		nav.enabled = false;
	}
	
	public override void WakeUp () 
	{
		base.WakeUp ();
		
		nav.enabled = false;
	}
	
	protected override void onAIDeath() {
		
		base.onAIDeath ();
		
		if(this.transform.parent.GetComponent<ak_Enemy>()) {
			
			this.transform.parent.GetComponent<ak_Enemy>().OnDeath(false);
		}
	}
}
