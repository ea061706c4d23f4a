/*
 * Event payload carrying an item's info together with a world position.
 */
using UnityEngine;

public class ak_GetItemEvent : ak_Event
{
    public Vector3 pos;
    public ak_ItemInfo info;

    public ak_GetItemEvent(Vector3 pos, ak_ItemInfo info)
    {
        this.pos = pos;
        this.info = info;
    }
}
