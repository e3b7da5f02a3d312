using UnityEngine;
using System.Collections;

/// <summary>
/// Turns and lifts the hopper figure, then reports completion through the callback from setUp.
/// </summary>
public class NPCHopterControlTurret : MonoBehaviour {
	// Class for Hopper and NPC sightTurret-logik
	
	private GenericCallback digestedCallback;
	private Transform turret_trans;
	private GameObject turret_move;
	private float rotationSpeed;
	private float liftSpeed;
	private bool isTurning;
	private iTween.EaseType rotationEase = iTween.EaseType.easeInOutSine;
	private string rotationIsDone = "rotationDone";
	private float targetHeight;
	private bool isLifting;
	private bool liftUp = true;
	private Hashtable rotationHT = new Hashtable();
	
	
	// CALL SETUP
	public void setUp(NPCHopterControlBrain brainControl, GenericCallback callback){
		turret_trans = brainControl.figure_trans;
		turret_move = turret_trans.gameObject;
		rotationSpeed = brainControl.rotationSpeed;
		liftSpeed = brainControl.liftSpeed;
		digestedCallback = callback;
	}
	
	
	// CALL INITIALIZE
	public void initialize(){
		// Stops a running tween and lift so turn and lift are accepted again from a clean state.
		iTween.Stop(turret_move);
		StopAllCoroutines ();
		isTurning = false;
		isLifting = false;
		targetHeight = 0f;
	}
	
	
	// The Turn call
	internal void turn(float rotationAngle) {
		// turn away....
		if (!isTurning) {
			rotateTurret(rotationAngle);
			isTurning = true;
		}
	}
	
	
	// The Lift call
	public void lift(bool up) {
		// Lift away....
		if (!isLifting) {
			liftUp = up;
			isLifting = true;
			// if true we lift 5 steps up else 5 down, so we should set a target height parameter
			if (up) {
				// The target is 5 units from the current height, for example y 3 lifts to 8.
				targetHeight = turret_trans.position.y + 5f;
			} else {
				targetHeight = turret_trans.position.y - 5f;
			}
			// start process coroutine
			StartCoroutine(liftCycle());
		}
	}
	
	
	// turn via ITween ... much simpler....
	private void rotateTurret(float rotationAngle){
		// Turn it turn it
		
		float timeDamper = 1.0f;
		// Turns over 100 degrees take twice as long. With rotationSpeed 2, a 90 degree turn takes
		// 2 s and a 180 degree turn takes 4 s.
		if (Mathf.Abs (rotationAngle) > 100.0f) {
			timeDamper = 2.0f;
		}
		
		rotationHT.Clear();
		// iTween RotateBy takes the amount in full turns, so 90 degrees becomes 0.25.
		rotationHT.Add("y", rotationAngle /360.0f);
		rotationHT.Add("time", rotationSpeed * timeDamper);
		rotationHT.Add("easetype", rotationEase);
		// iTween calls the method named here on the target by message, so the string must match
		// rotationDone.
		rotationHT.Add("oncomplete", rotationIsDone);
		rotationHT.Add("oncompletetarget", this.gameObject);
		// rotate
		iTween.RotateBy(turret_move, rotationHT);
	}
	
	
	// Rotation done do?
	private void rotationDone(){
		isTurning = false;
		digestedCallback();
	}
	
	
	// Lift off to the heaven lord!
	private IEnumerator liftCycle() {
		while (isLifting) {
			
			float height = 0f;
			
			if (liftUp) {
				height = turret_trans.position.y + Time.deltaTime * liftSpeed;
				// when do we stop?
				if (height >= targetHeight) {
					// Clamped so the lift ends exactly at the target. At liftSpeed 4, a 5 unit
					// lift takes about 1.25 s.
					height = targetHeight;
					isLifting = false;
					digestedCallback();
				}
			} else {
				height = turret_trans.position.y - Time.deltaTime * liftSpeed;
				// when do we stop?
				if (height <= targetHeight) {
					height = targetHeight;
					isLifting = false;
					digestedCallback();
				}
			}

			turret_trans.position = new Vector3(turret_trans.position.x, height, turret_trans.position.z);
			yield return null;
		}
		
		// and out!
	}
	
	
	
}
