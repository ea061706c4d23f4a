/*
 * Creates one shared instance on first use, which hands every IBus call to a private Bus.
 * Listeners register per event type T, and Post<T> sends the event to the listeners for that type.
 */
using jalriNor.Legion.Events;
using System;

public class ak_EventManager : IBus {

    private IBus bus;
    
    static ak_EventManager sEventManager;
    private ak_EventManager()
    {
        bus = new Bus();
    }

    // Singleton
    public static ak_EventManager Instance
    {
        get
        {
            if (sEventManager == null)
            {
                sEventManager = new ak_EventManager();
            }
            return sEventManager;
        }
    }

    /// <summary>
    /// Each method passes straight through to the wrapped bus with the same type argument.
    /// </summary>
    public void Register<T>(Action<T> eventListener)
    {
        bus.Register<T>(eventListener);
    }

    public void Unregister<T>(Action<T> eventListener)
    {
        bus.Unregister<T>(eventListener);
    }

    public void Post<T>(T theEvent)
    {
        bus.Post<T>(theEvent);
    }

    public void Clear<T>()
    {
        bus.Clear<T>();
    }

    public void ClearAll()
    {
        bus.ClearAll();
    }
}
