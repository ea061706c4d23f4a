/*
 * Connects its NGUIClick to the player's Defend action and ignores clicks unless the game is
 * playing. If no object tagged Player exists at Start, no handler is added.
 */
using UnityEngine;

public class ak_UIDefend: MonoBehaviour {

	ak_Player player;

	ak_PlayerMoveController playerMoveComtroller;

	void Start(){
		GameObject playerObj = GameObject.FindGameObjectWithTag("Player");

		if( playerObj != null){
			player = playerObj.GetComponent< ak_Player >();
           playerMoveComtroller = playerObj.GetComponent<ak_PlayerMoveController>();

			GetComponent<NGUIClick>().onClick += delegate(GameObject sender, object obj) {
                if (!jalriNor.Unity.SingletonScript<ak_InGameManager>.Instance.IsPlaying())
                {
                    return;
                }
				playerMoveComtroller.Defend();	
			};
		}
	}
	
}
