/*
 * On low-end devices, adds the simple light prefab when the scene starts.
 */
using UnityEngine;
using jalriNor.Unity;

public class ak_SimpleLightLoader: SingletonScript<ak_SimpleLightLoader>
{
	void Start () 
	{
        if (!SysInfoManager.IsSysLevelHighOrMid)
        {
            ak_ResourcesProvider.Instantiate<GameObject>("Lights/LightSimple");
        }
	}
}
