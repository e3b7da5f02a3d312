/*
 * Advances the boss fight once when a layer 11 collider enters, then disables its own collider
 * until respawn re-arms it.
 */
using UnityEngine;

public class MotherStageTrigger : MonoBehaviour {

	public MotherControlHeart heartControl;
	
	
	public void OnTriggerEnter (Collider enteringCollider) {
		if (enteringCollider.gameObject.layer == 11) {

			heartControl.enterNextStage();
			collider.enabled = false;
		}
	}
	
	
	public void respawn (bool activate) {
		collider.enabled = activate;
	}
	
}
