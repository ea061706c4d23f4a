/*
 * Holds the UI prefab for the bow and arrow preview. Drags on the preview texture or on
 * "upgrade_left" go to the camera singleton, which rotates the model and turns its automatic spin
 * toward the drag direction.
 */
using UnityEngine;
using jalriNor.Unity;

public class ak_BowArrowTextureHolder : ak_NGUIPrefabHolder {

    public ak_BowArrowTextureHolder(string prefabName) : base(prefabName)
    {
        
    }

    public override void Init() {
        base.Init();
    }

    public override void OnDrag(GameObject go, Vector2 delta)
    {
        base.OnDrag(go, delta);
        switch (go.name)
        {
            case "bowArrowTexture":
            case "upgrade_left":
                SingletonScript<ak_BowArrowCamera>.Instance.Rotate(delta);
                // Keeps the size of the spin speed and sets only its sign from the drag. A drag
                // with delta.x of 0 counts as negative.
                SingletonScript<ak_BowArrowCamera>.Instance.velocity.y = Mathf.Abs(SingletonScript<ak_BowArrowCamera>.Instance.velocity.y) * (delta.x > 0 ? 1 : -1);
                break;
        }
    }
}
