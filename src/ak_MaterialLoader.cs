/*
 * On Awake, replaces the attached renderer's shared material with one loaded from the high-quality
 * folder, but only when the system level is high or mid; otherwise the material stays as it is.
 */
using jalriNor.Unity;

using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class ak_MaterialLoader : MonoBehaviour
{
    public string materialName;

    public static string HighMatPathRoot = "Materials/High/";

    public virtual void Awake()
    {
        try
        {
            if (SysInfoManager.IsSysLevelHighOrMid)
            {
                // For example, materialName "Rock" gives the path "Materials/High/Rock".
                string path = string.Format("{0}{1}", HighMatPathRoot, materialName);

                Material mat = ak_ResourcesProvider.Instantiate<Material>(path);

                // Any exception in the load or the assignment is caught below, so the renderer
                // keeps its current material.
                GetComponent<Renderer>().sharedMaterial = mat;
            }
        }
        catch (System.Exception)
        {
        }
    }
}
