/*
 * Event payload pairing an ArrowType with a percent for its skill cooldown.
 */
using UnityEngine;

public class ak_SkillCDUpdate : ak_Event {

    public ArrowType arrowType;
    public float percent;
    public ak_SkillCDUpdate(ArrowType type, float percent)
    {
        this.arrowType = type;
        this.percent = percent;
    }
}
