/*
 * Root UI holder whose "Camera" child is the parent of every state. On high- and mid-level devices
 * it also places a tutorial panel under that camera.
 */
using UnityEngine;
using jalriNor.Unity;

public class ak_NGUIRootHolder : ak_NGUIPrefabHolder
{
    private Transform cameraTransform;

    public ak_NGUIRootHolder(string prefabName) : base(prefabName)
    {
        // go is already set here because the base constructor ran Init.
        cameraTransform = go.transform.Find("Camera");

        if (SysInfoManager.IsSysLevelHighOrMid)
        {
            GameObject tutorialPanel = ak_ResourcesProvider.Instantiate<GameObject>(ak_NGUIPrefabHolder.UIPREFAB_ROOT + "TutorialPanel");
            tutorialPanel.transform.parent = cameraTransform;
            tutorialPanel.transform.localPosition = Vector3.zero;
            tutorialPanel.transform.localScale = Vector3.one;
        }
    }

    public Transform GetRootTransform()
    {
        return cameraTransform;
    }
}
