/*
 * Base reticle whose hooks all do nothing. Unity's Start calls init, so each subclass sets itself
 * up there.
 */
using UnityEngine;

public class ak_UIReticle : MonoBehaviour {

	// Use this for initialization
	void Start () {
		init();
	}
	
	protected virtual void init()
	{
	
	}
	
	public virtual void SetActive(bool active)
	{
		
	}

	public virtual void EnterDraw()
	{

	}

	public virtual void Drawing(float percent)
	{
		
	}
	
	public virtual void ExitDraw()
	{
		
	}

    public virtual void FindEnemy(bool isFound)
    {

    }
}
