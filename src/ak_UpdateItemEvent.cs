/*
 * Event payload carrying only the integer id of an item.
 */
using UnityEngine;

public class ak_UpdateItemEvent : ak_Event
{
    public int id;
    public ak_UpdateItemEvent(int id)
    {
        this.id = id;
    }
}
