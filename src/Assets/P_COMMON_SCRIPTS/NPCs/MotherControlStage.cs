/*
 * Holds the current sector index and turns the boss base. respawn snaps the base to the stored
 * sector's quarter turn. enterNextStage advances the sector, informs the arm, and tweens the base
 * toward the sensor's last angle to clark_trans.
 */
using UnityEngine;
using System.Collections;

public class MotherControlStage : MonoBehaviour {
	
	private MotherControlArm armControl;
	private MotherControlSensor sensorControl;
	public GameObject base_move;
	
	internal int currentSectorIndex = -1;
	private bool isTurning = false;
	
	
	private float normalRotationSpeed = 2f;
	private iTween.EaseType normalRotationCurve = iTween.EaseType.easeInOutSine;
	private string done = "finalizeTweenRotation";
	private Hashtable rotationHT = new Hashtable();	


	public void setUp (MotherControlHeart heartControl) {
		armControl = heartControl.armControl;
		sensorControl = heartControl.sensorControl;
		currentSectorIndex = heartControl.initialSectorIndex;
	}

	
	public void respawn (int storedSectorIndex) {
		isTurning = false;
		currentSectorIndex = storedSectorIndex;
		
		Quaternion sectorRotation = Quaternion.identity;
		// Sectors 0 to 3 map to 0, 90, 180 and 270 degrees, and any other index, such as -1,
		// leaves the identity rotation.
		switch (storedSectorIndex) {
		case 0:
			sectorRotation.eulerAngles = new Vector3(0,0,0);
			break;
		case 1:
			sectorRotation.eulerAngles = new Vector3(0,90,0);
			break;
		case 2:
			sectorRotation.eulerAngles = new Vector3(0,180,0);
			break;
		case 3:
			sectorRotation.eulerAngles = new Vector3(0,270,0);
			break;
		}
		base_move.transform.rotation = sectorRotation;
	}

	
	
	public void completeStage () {

	}
	
	
	public void enterNextStage () {
		currentSectorIndex++;
		armControl.setSector(currentSectorIndex);
		turnBaseToTarget();
	}
	
	
	private void turnBaseToTarget () {
		// Skipped while a turn is running, since isTurning clears only when the tween's completion
		// callback fires.
		if (isTurning == false) {
			float angleToTarget = sensorControl.clarkAngle;
			float adjustAngle = NPCProcedures.getQuadrantAdjustAngle(angleToTarget, 50f);
			
			float speedMulti = 1;
			// Turns of more than 100 degrees get double the tween time: 4 seconds instead of 2.
			if (Mathf.Abs(adjustAngle) > 100) {
				speedMulti = 2;
			}
			// A zero adjustment starts no tween and leaves isTurning false.
			if (adjustAngle != 0) {
				startTweenRotation(adjustAngle, speedMulti*normalRotationSpeed, normalRotationCurve);
			}
		}
	}	
	
	
	private void startTweenRotation (float angle, float speed, iTween.EaseType curve) {
		isTurning = true;
		rotationHT.Clear();
		// iTween RotateBy takes fractions of a full turn, so 90 degrees becomes 0.25.
		rotationHT.Add("y", angle/360);
		rotationHT.Add("time", speed);
		rotationHT.Add("easetype", curve);
		// The completion callback is sent by method name, so renaming finalizeTweenRotation would
		// leave isTurning stuck at true.
		rotationHT.Add("oncomplete", done);
		rotationHT.Add("oncompletetarget", this.gameObject);
		
		iTween.RotateBy(base_move, rotationHT);
	}
	

	private void finalizeTweenRotation () {
		isTurning = false;
	}	
	
	
	
}
