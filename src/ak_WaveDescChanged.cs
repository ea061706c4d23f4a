using UnityEngine;

/// <summary>
/// Event payload carrying the new wave description text.
/// </summary>
public class ak_WaveDescChanged : ak_Event {
    public string text{ get; set; }
    public ak_WaveDescChanged(string text)
    {
        this.text = text;
    }
}
