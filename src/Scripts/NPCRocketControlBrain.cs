using UnityEngine;
using System.Collections;

internal class NPCRocketControlBrain : MonoBehaviour {
	
	public GridDirection[] 			gridMoveDirections;
	public NPCRocketControlEye  	rocketEyeControl;		// usually not needed but for complicated events this helps
	
	
	private NPCRocketControlBase 	baseControl;
	/// <summary>
	/// Index of the next entry in gridMoveDirections.
	/// </summary>
	private int 					move;
	
	private bool 					isMoving;
	
	
	internal void Awake() {
		baseControl = GetComponent<NPCRocketControlBase>();
	}
	
	
	// function to queue movements
	internal void Update () {
		
		// movement queue is not utilized for face gestures
		if ( !Common.pauseGame ) {
			// The index advances only when the base reports arrival. After the last entry it
			// resets to 0 and the component sleeps, so an empty array stops at once.
			if ( move < gridMoveDirections.Length ) {
				bool moveAccomplished = baseControl.move( gridMoveDirections[move] );
				if ( moveAccomplished ) {
					move++;
				}
			}
			else {
				move = 0;
				isMoving = false;
				enabled = false;
			}
		}
	}
	
	
	// function for external triggering
	internal void startMovingRocket( float delay ) {
		
		// start with proper face
		if ( rocketEyeControl != null ) {
			rocketEyeControl.setRocketGestures( true, true, false );		// follow on, blinking on, shaking off
		}
		
		isMoving = true;
		if ( delay == 0.0f ) {
			enabled = true;
		}
		else {
			StartCoroutine( startAfterDelay( delay ) );
		}
	}
	
	
	// starts after little pause
	IEnumerator startAfterDelay( float delay ) {
		yield return new WaitForSeconds( delay );
		// Calling stopMovingRocket during the delay clears isMoving, so the start is skipped.
		if ( isMoving ) {
			enabled = true;	
		}
	}
	
	
	// function called externally to stop the rocket at the next position where a move is defined
	internal void stopMovingRocket() {
		// The step index is kept, so the next start resumes at the same entry.
		StopAllCoroutines();
		isMoving = false;
		enabled = false;	
	}
}
