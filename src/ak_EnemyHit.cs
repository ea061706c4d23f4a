/*
 * Event type with no data, so its type alone identifies it.
 */
using UnityEngine;

public class ak_EnemyHit : ak_Event {

}
