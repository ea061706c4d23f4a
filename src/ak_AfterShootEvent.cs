/*
 * Event payload carrying a shot's arrow type and whether the arrow was launched, both set by the
 * constructor.
 */
using LitJson;

public class ak_AfterShootEvent : ak_Event
{
    public ak_AfterShootEvent(ArrowType type, bool launched)
    {
        arrowType = type;
        Launched = launched;
    }

    public ArrowType arrowType
    {
        set;
        get;
    }

    public bool Launched
    {
        set;
        get;
    }
}
