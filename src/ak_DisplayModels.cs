/*
 * Rotates the display root and the arrow model group each frame, and shows one arrow model at a
 * time by index.
 */
using UnityEngine;

/// <summary>
///  弓箭界面roleContainer的旋转控制
/// </summary>
public class ak_DisplayModels : jalriNor.Unity.SingletonScript<ak_DisplayModels>
{

    public Transform BowModel;

    public Transform ArrowModelsRoot;

    public Transform[] ArrowModels;

    public Vector3 Rotation;

    public Vector3 SelfRotation;

    void Update()
    {
        var deltaTime = RealTime.deltaTime;
        // Uses RealTime.deltaTime and a factor of 8, so Rotation.y = 5 turns 40 degrees per real
        // second.
        var angles = 8 * Rotation * deltaTime;
        transform.Rotate(angles.x, angles.y, angles.z);

        if (ArrowModelsRoot != null)
        {
            angles = 8 * SelfRotation * deltaTime;
            ArrowModelsRoot.Rotate(angles.x, angles.y, angles.z);
        }
    }



    public void ShowSelectedArrow(int index) {
        // An out-of-range index is ignored, and the models that are shown stay as they are.
        if (index < 0 || index >= ArrowModels.Length) {
            return;
        }

        HideAllArrowModels();
        var trans = ArrowModels[index];
        trans.gameObject.SetActiveRecursively(true);
    }

    public void HideAllArrowModels() {
        for (var i = 0; i < ArrowModels.Length; i++) {
            var trans = ArrowModels[i];
            // Only objects that are active are changed.
            if (trans.gameObject.active) {
                trans.gameObject.SetActiveRecursively(false);
            }
        }
    }
}
