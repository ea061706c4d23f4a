/*
 * Moves its object along a cubic Bézier path in local space over the given duration. It uses
 * NGUI's RealTime, so the motion ignores Time.timeScale, and at the end it invokes the callback
 * and destroys the object.
 */
using UnityEngine;
public class ak_UIBezierMove: MonoBehaviour {
	private float duration = 1;
    private float elapsedTime;
    private ak_UIBezier myBezier;

    private bool isInited;
    
    private System.Action endAction;

    public void Init(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, System.Action endAction, float duration)
    {
    	myBezier = new ak_UIBezier(p0, p1, p2, p3);
    	this.endAction = endAction;
    	this.duration = duration;
		isInited = true;
    }
    
    /// <summary>
    /// Nothing happens until Init has been called.
    /// </summary>
    void Update() {
    	if(!isInited)
    	{
    		return ;
    	}
    	
        elapsedTime += RealTime.deltaTime;
        if(elapsedTime < duration) {
            transform.localPosition = myBezier.GetPointAtTime(elapsedTime / duration);
        } else {
        	if(endAction != null)
        	{
	            endAction();
	            
        	}
			Destroy(gameObject);
        }
    }
}
