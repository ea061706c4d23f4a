/*
 * Component that only exposes a public ak_Player reference.
 */
using UnityEngine;

public class ak_PlayerCollider : MonoBehaviour {

    public ak_Player Player;

}
