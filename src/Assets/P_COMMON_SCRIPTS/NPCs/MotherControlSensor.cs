/*
 * Tracks the horizontal angle of clark_trans relative to the base transform and whether it lies
 * inside the view cone, refreshed on each heartbeat unless paused.
 */
using UnityEngine;

public class MotherControlSensor : MonoBehaviour {

	private Transform sensor_trans;
	private Transform clark_trans;
	
	private float viewAngle = 35.0f;
	
	internal bool clarkInViewCone;
	internal float clarkAngle;

	private bool isPausing = false;


	public void setUp (MotherControlHeart heartControl) {
		sensor_trans = heartControl.base_trans;
		clark_trans  = heartControl.clark_trans;
		
		viewAngle = heartControl.viewAngle;
	}
	
	
	public void respawn () {
		clarkInViewCone = false;
		clarkAngle = 0.0f;
	}

	
	public void pauseComponent (bool pause) {
		isPausing = pause;
		// Unpausing refreshes at once, so readers don't see the angle from before the pause.
		if (pause == false) {
			heartBeat();
		}
	}
	
	
	public void heartBeat () {
		if (isPausing == false) {
			Vector3 localTargetPos = sensor_trans.InverseTransformPoint(clark_trans.position);
			// Atan2(x, z) on the local position gives a signed yaw in degrees, 0 straight ahead
			// and positive to the right. A target at local (1, 0, 1) reads 45, outside a 35-degree
			// cone.
			clarkAngle = (Mathf.Atan2(localTargetPos.x, localTargetPos.z) * Mathf.Rad2Deg);
			if (Mathf.Abs(clarkAngle) < viewAngle) {
				clarkInViewCone = true;
			} else {
				clarkInViewCone = false;
			}
		}
	}
	
	
}
