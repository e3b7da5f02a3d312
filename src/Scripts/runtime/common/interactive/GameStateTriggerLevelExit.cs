/*
 * When a layer 11 collider enters, blocks HUD input and asks the manager given through setManager,
 * which must run first, to leave the loaded level.
 */
using UnityEngine;

internal class GameStateTriggerLevelExit : MonoBehaviour {

	private CUIManagerMain mainManager;

	internal void setManager(CUIManagerMain manager){
		mainManager = manager;
	}
	
	void OnTriggerEnter(Collider enteringCollider) {
		if(enteringCollider.gameObject.layer == 11) {//Clark is in the gate trigger volume
			Common.mainManager.menuHud.blockInput(true);
			mainManager.leaveLevel(Application.loadedLevel);
		}
	}
}
