/*
 * Event payload carrying the enemy involved and a KilledByPlayer flag.
 */
using UnityEngine;

public class ak_EnemyDeath : ak_Event
{
    public ak_Enemy enemy;
    public bool KilledByPlayer;

    public ak_EnemyDeath(ak_Enemy enemy, bool killedByPlayer)
    {
        this.enemy = enemy;
        this.KilledByPlayer = killedByPlayer;
    }
}
