using UnityEngine;

/// <summary>
/// A route placed in the scene (for example the player's route, ak_PlayerRouteManager.PlayerRoutes,
/// or an attack path of an event agent). The scripts only hold references to it.
/// </summary>
public class ak_PatrolRoute : MonoBehaviour
{
}
