/*
 * Moves a drone's respawn point to this trigger when a layer 19 collider carrying
 * NPCDroneControlAnchor enters, then disables the collider so it fires once. With isClarkSync set,
 * entering only records the drone brain and processTriggerEvent applies the move later. If no
 * drone has entered by then, isClarkSync is cleared so the next entry applies at once.
 */
using UnityEngine;

internal class GameStateTriggerRespawnDrone : MonoBehaviour {

	public GridDirection droneRespawnHeading = GridDirection.ZPositiv;
	public bool isDroneMissionGate;
	public bool isClarkSync;

	private GameStateLevelSave gameStateLevelSave;
	private ClarkControlGrapple controlGrapple;
	private NPCDroneControlAnchor droneAnchorControl;
	private PatternDroneControlBrain droneBrainControl;
	
	internal void setTriggerActivity(bool active){
		collider.enabled = active;
	}

	internal void processTriggerEvent(){
		if(droneBrainControl != null){
			droneBrainControl.repositionRespawnPoint(transform.position,droneRespawnHeading,isDroneMissionGate);
			collider.enabled = false;
		} else {
			isClarkSync = false;
		}
	}
	
	internal void OnTriggerEnter(Collider enteringCollider) {
		if(enteringCollider.gameObject.layer == 19) {
			droneAnchorControl = enteringCollider.gameObject.GetComponent<NPCDroneControlAnchor>();
			if(droneAnchorControl != null){
				droneBrainControl = droneAnchorControl.getDroneBrainControl();
				if(isClarkSync == false){
					droneBrainControl.repositionRespawnPoint(transform.position,droneRespawnHeading,isDroneMissionGate);
					collider.enabled = false;
				}
			}
		}
	}
}
