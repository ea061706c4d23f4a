/*
 * Empty base class that all the event payload types derive from.
 */
using UnityEngine;

public class ak_Event {

}
