/*
 * Loads a bow material by name from either the low-quality or the high-quality folder, depending
 * on whether the system level is high or mid.
 */
using LitJson;


using UnityEngine;

using jalriNor.Excel;
using jalriNor.Cs;
using jalriNor.Unity;

public class ak_TextureFinder : SingletonScript<ak_TextureFinder>
{
    private Material[] BowMats;

    public Material GetBowMat(string name)
    {
        if (!SysInfoManager.IsSysLevelHighOrMid)
        {
            return ak_ResourcesProvider.Instantiate<Material>("Materials/BowMatLow/" + name);
        }
        else
        {
            return ak_ResourcesProvider.Instantiate<Material>("Materials/BowMatHigh/" + name);
        }
    }
}
