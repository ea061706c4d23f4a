// Part of the start (stand-in for the engine's player): the player's arrow prefabs, one per arrow
// type, and the flight parts every arrow prefab holds; no art.
using System;
using UnityEngine;

public static partial class PlayingScene
{
	/// <summary>
	/// Registers Prefabs/Arrows/PlayerArrow&lt;type&gt;, the arrows ak_ArrowFactory shoots.
	/// </summary>
	static void ArrowPrefabs()
	{
		foreach (ArrowType type in Enum.GetValues(typeof(ArrowType)))
		{
			GameObject arrow = arrowPrefab("PlayerArrow" + (int)type, typeof(ak_PlayerArrow));
			deserialized(arrow);
			EngineHost.AddPrefab("Prefabs/Arrows/PlayerArrow" + (int)type, arrow);
		}
	}

	/// <summary>
	/// An arrow on the Arrow layer: its script, its flight (ak_PhysicalArrow) and its own collider,
	/// kept disabled so that no ray strikes an arrow (the flight's ray stands in for it).
	/// </summary>
	static GameObject arrowPrefab(string name, Type script)
	{
		GameObject arrow = make(name, null, script, typeof(ak_PhysicalArrow), typeof(Collider));
		arrow.layer = LayerMask.NameToLayer("Arrow");
		arrow.GetComponent<Collider>().enabled = false;
		return arrow;
	}
}
