/*
 * Kills Clark by blocking HUD input and resetting the puzzle room through the sibling
 * GameStateLevelSave; wasJustKilled stops repeat calls from resetting twice.
 */
using UnityEngine;

internal class ManagerClarkLife : MonoBehaviour {

	internal bool wasJustKilled;
	
	private GameStateLevelSave gameStateLevelSave;
	
	internal void Awake(){
		gameStateLevelSave = GetComponent<GameStateLevelSave>();
	}
	
	internal void killClark(float delay){
		Common.mainManager.menuHud.blockInput(true);
		if(wasJustKilled == false){
			wasJustKilled = true;
			gameStateLevelSave.resetPuzzleRoom(delay,false,false);
		}
	}
}
