/*
 * Event payload carrying a text string for a game state change.
 */
using UnityEngine;

public class ak_GameStateChanged : ak_Event {
    public string text{ get; set; }
    public ak_GameStateChanged(string text)
    {
        this.text = text;
    }
}
