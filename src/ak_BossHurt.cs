/*
 * Event payload carrying the ak_Enemy passed in at construction.
 */
using UnityEngine;

public class ak_BossHurt : ak_Event
{
    public ak_Enemy enemy { get; set; }
    
    public ak_BossHurt(ak_Enemy e) { enemy = e; }
}
