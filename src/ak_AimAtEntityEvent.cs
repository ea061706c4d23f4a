/*
 * Event payload that pairs an aimed-at entity with the exact collider that was hit on it.
 */
using UnityEngine;

public class ak_AimAtEntityEvent : ak_Event {

    public ak_BaseGameEntity entity;
    public Collider hitCollider;

    public ak_AimAtEntityEvent(ak_BaseGameEntity entity, Collider hitCollider)
    {
        this.entity = entity;
        this.hitCollider = hitCollider;
    }
}
