/*
 * Fires a tentacle's beam at Common.clarkFigure_trans while it is within 8 units and in view,
 * turning the tentacle toward it on each attack frame. It is a plain class owned by
 * TentacleControlState, which calls attack on every Attack frame and calls stopAttack or respawn
 * to end firing. isFiring keeps start and stop calls from repeating.
 */
using UnityEngine;

public class TentacleControlZapper {

	private BeamEmitterControl emitterControl;
	private Transform sensor_trans;
	private Transform target_trans;
	
	private bool isFiring;
	private float sensorRange = 8;
	private float sensorAngle = 180;
	
	
	public TentacleControlZapper (TentacleControlState tentacleState, BeamEmitterControl emitterControl) {
		this.emitterControl = emitterControl;
		sensor_trans = tentacleState.tentacle_trans;
		// The target transform is read once here, so Common.clarkFigure_trans must be set before
		// the tentacle's Awake runs.
		target_trans = Common.clarkFigure_trans;
	}


	public void respawn () {
		if (isFiring == true) {
			stopFiring();
		}
	}
	

	private void fireWeapon () {
		emitterControl.enabled = true;
		isFiring = true;
	}
	
	
	private void stopFiring () {
		emitterControl.deactivateBeam();
		isFiring = false;
	}


	public void stopAttack () {
		if (isFiring) {
			stopFiring();
		}
	}

	
	public void attack () {
		bool withinRange = NPCProcedures.checkTargetRange(target_trans.position, sensor_trans.position, sensorRange, null);
		bool targetInView = NPCProcedures.checkEyeContact(target_trans.position, sensor_trans, sensorAngle, 0.2f, null);
		sensor_trans.rotation = NPCProcedures.getRotationToTarget(sensor_trans, target_trans.position, 12);
		
		// Starts firing only on the change into range and view, and stops as soon as either check
		// fails.
		if (!isFiring && withinRange && targetInView) {
			fireWeapon();
		} else if (isFiring && (!withinRange || !targetInView)) {
			stopFiring();
		}
	}
	
	
}
