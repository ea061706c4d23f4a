/*
 * Holds the player's patrol routes and hands out the first one, or null when none are assigned.
 */
using UnityEngine;
using jalriNor.Unity;

public class ak_PlayerRouteManager: SingletonScript<ak_PlayerRouteManager>
{
    public ak_PatrolRoute[] PlayerRoutes;

    public ak_PatrolRoute GetCurrentPlayerRoute()
    {
        if (PlayerRoutes == null || PlayerRoutes.Length == 0)
        {
            return null;
        }

        return PlayerRoutes[0];
    }
}
