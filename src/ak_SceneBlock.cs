using UnityEngine;

public class ak_SceneBlock : MonoBehaviour 
{
    /// <summary>
    /// Identifies the block. The component has no behaviour of its own.
    /// </summary>
    public string BlockId;
	// Use this for initialization
	void Start () 
    {
    }
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
