/*
 * Runs a hopter NPC through the scripted list of moves in hopterMoves, one index at a time,
 * dispatching each step from Update to the grid mover (NPCHopterControlBase), the turret component
 * (turn and lift), or local grapple and jump handling. Turns disable this component until they
 * finish, and grid moves and lifts ignore repeat calls until done; the mover and turret then call
 * digestCallback, which re-enables it and advances moveStep. A snapshot of position, rotation,
 * step and grapple state is taken in Awake and at each WaitForClark step. respawn applies that
 * snapshot, and the file methods copy it to and from LevelSaveData.
 */
using UnityEngine;
using System.Collections;

public class NPCHopterControlBrain : MonoBehaviour {
	// Class holds Move Routine for Hopter-Use
	
	[Tooltip("Declare Movement-Pattern for Hopter/Flymove/NPC.")]
	public HopterMove[] hopterMoves;
	
	[Tooltip("Activates Moving on Startup of Level.")]
	public bool activeAtStart;
	
	[Tooltip("Activates Grappling on Startup of Level.")]
	public bool grapple;
	
	// Components
	internal NPCHopterControlBase baseControl;
	internal NPCHopterControlTurret turretControl;
	internal NPCControlTowel towelControl;
	public Transform figure_trans;
	public Transform towel_trans;
	
	// Innter Logic
	public int moveStep;
	/// <summary>
	/// Makes sure a Pause step starts only one timePause coroutine even though Update runs every
	/// frame; timePause or reset clears it.
	/// </summary>
	private bool pausing;
	// Behaviour
	
	[Tooltip("Time Measurement for a Pause.")]
	public float pauseDuration = 1.8f;
	
	[Tooltip("Speed of forward and sideways Movement.")]
	public float moveSpeed = 6.0f;
	
	[Tooltip("Rotation Speed when Turning.")]
	public float rotationSpeed = 2.0f;
	
	[Tooltip("Height Speed when Jumping Up or Down.")]
	public float liftSpeed = 4.0f;
	
	// Grapple Object
	[Tooltip("The Object that can be grapple and moved with the Hopper.")]
	public Transform grappled_trans;
	
	[Tooltip("The Position on the Hopper where the grapple will get attached to.")]
	public Transform grapplePos_trans;
	
	[Tooltip("First Position for Jumping.")]
	public Transform jumpPosA_trans;
	
	[Tooltip("Second Position for Jumping.")]
	public Transform jumpPosB_trans;
	
	//internal vars
	private int storedMoveStep;
	/// <summary>
	/// Respawn snapshot. respawn and the file interface read these values, not the live transforms.
	/// </summary>
	private Vector3 storedPosition;
	private Quaternion storedRotation;
	private bool storedGrapple;
	
	private Transform ungrappled_trans;
	private Vector3 storedObjectPosition = Vector3.zero;
	private Quaternion storedObjectRotation = Quaternion.identity;
	
	
	// NOW ON WE ARE CODING
	
	
	internal void Awake () {
		// call partial controller
		baseControl = new NPCHopterControlBase ();
		// The turret is a component so it can run coroutines and receive the iTween completion
		// message sent to this gameObject; the base mover is a plain object that Update drives
		// frame by frame.
		turretControl = gameObject.AddComponent<NPCHopterControlTurret>();
		// get towel Control
		towelControl = towel_trans.gameObject.GetComponent<NPCControlTowel>();
		// set grapple position if available
		if (grappled_trans != null) {
			// find empty gameObject
			ungrappled_trans = grappled_trans.parent;
			// Taken before any grappling, so respawn can put the object back where the level
			// placed it.
			storedObjectPosition = grappled_trans.position;
			storedObjectRotation = grappled_trans.rotation;
			// check first position
			if (grapple) {
				adjustGrapple(true);
			}
		}
		
		// store values
		storedPosition = figure_trans.position;
		storedRotation = figure_trans.rotation;
		storedGrapple = grapple;
		storedMoveStep = 0;

		
		// setup movment control components
		baseControl.setUp (this, digestCallback);
		// towelControl must already be set, because the base mover reads it in setUp and also
		// snaps the towel to the figure there.
		turretControl.setUp (this, digestCallback);
		
		// set active or not
		if (activeAtStart) {
			this.enabled = true;
		} else {
			this.enabled = false;
		}
	}
	
	public void respawn () {
		// remove grapple
		if (grappled_trans != null) {
			// Detaches first so the figure and the object can be restored to their own stored
			// positions.
			adjustGrapple (false);
		}
		// stop all movement
		StopAllCoroutines();
		// StopAllCoroutines drops a pending timePause, and reset clears pausing, so the next Pause
		// step can start again.
		reset ();
		// set back to level start
		moveStep = storedMoveStep;
		grapple = storedGrapple;
		figure_trans.position = storedPosition;
		figure_trans.rotation = storedRotation;
		// ojects
		if (grappled_trans != null) {
			grappled_trans.position = storedObjectPosition;
			grappled_trans.rotation = storedObjectRotation;
		}
		
		// add grapple
		if (grapple ) {
			adjustGrapple(true);
		} 
		// re-initialize
		baseControl.initialize ();
		turretControl.initialize ();
	}
	
	/// <summary>
	/// Called only from the WaitForClark step.
	/// </summary>
	private void updateRespawnSetup () {
		// update HOPTER move position
		storedPosition = figure_trans.position;
		storedRotation = figure_trans.rotation;
		storedGrapple = grapple;
		storedMoveStep = moveStep;
		// ojects
		if (grappled_trans != null) {
			storedObjectPosition = grappled_trans.position;
			storedObjectRotation = grappled_trans.rotation;
		}
	}
	
	
	// FILE INTERFACE
	public void translateToFileData (LevelSaveData levelData, int index) {
		// Writes the snapshot rather than the live transform; every array in levelData must have a
		// slot at index.
		levelData.hoptersStep [index] = storedMoveStep;
		levelData.hoptersGrapple [index] = storedGrapple;
		
		levelData.hoptersXPosition [index] = storedPosition.x;
		levelData.hoptersYPosition [index] = storedPosition.y;
		levelData.hoptersZPosition [index] = storedPosition.z;
		
		levelData.hoptersXRotation [index] = storedRotation.x;
		levelData.hoptersYRotation [index] = storedRotation.y;
		levelData.hoptersZRotation [index] = storedRotation.z;
		levelData.hoptersWRotation [index] = storedRotation.w;
		
		levelData.hopObjectXPosition [index] = storedObjectPosition.x;
		levelData.hopObjectYPosition [index] = storedObjectPosition.y;
		levelData.hopObjectZPosition [index] = storedObjectPosition.z;
		
		levelData.hopObjectXRotation [index] = storedObjectRotation.x;
		levelData.hopObjectYRotation [index] = storedObjectRotation.y;
		levelData.hopObjectZRotation [index] = storedObjectRotation.z;
		levelData.hopObjectWRotation [index] = storedObjectRotation.w;
	}
	
	/// <summary>
	/// Fills only the snapshot; nothing moves until respawn applies it.
	/// </summary>
	public void restoreFromFileData (LevelSaveData levelData, int index) {
		storedMoveStep = levelData.hoptersStep [index];
		storedGrapple = levelData.hoptersGrapple [index];
		
		storedPosition.x  = levelData.hoptersXPosition [index];
		storedPosition.y  = levelData.hoptersYPosition [index];
		storedPosition.z  = levelData.hoptersZPosition [index];
		
		storedRotation.x  = levelData.hoptersXRotation [index];
		storedRotation.y  = levelData.hoptersYRotation [index];
		storedRotation.z  = levelData.hoptersZRotation [index];
		storedRotation.w  = levelData.hoptersWRotation [index];
		
		storedObjectPosition.x  = levelData.hopObjectXPosition [index];
		storedObjectPosition.y  = levelData.hopObjectYPosition [index];
		storedObjectPosition.z  = levelData.hopObjectZPosition [index];
		
		storedObjectRotation.x  = levelData.hopObjectXRotation [index];
		storedObjectRotation.y  = levelData.hopObjectYRotation [index];
		storedObjectRotation.z  = levelData.hopObjectZRotation [index];
		storedObjectRotation.w  = levelData.hopObjectWRotation [index];
	}
	
	
	/// <summary>
	/// Once moveStep passes the last entry, reset sends the sequence back to step 0 and disables
	/// this component.
	/// </summary>
	internal void Update () {
		
		// moveStep sequence middle thingy
		if (moveStep < hopterMoves.Length) {
			
			HopterMove currentMove = hopterMoves[moveStep];
			switch (currentMove){
				// here we go
				
			case HopterMove.Pause:
				if(!pausing){
					StartCoroutine(timePause());
					pausing = true;
				}
				break;
				
			case HopterMove.WaitForClark:
				// The stored step is still this WaitForClark index, so after respawn the hopter
				// waits here again until startHopter is called.
				updateRespawnSetup();
				// hold on
				this.enabled = false;
				moveStep ++;
				break;
				
			case HopterMove.ZPos:
				baseControl.move (GridDirection.ZPositiv);
				break;
				
			case HopterMove.XPos:
				baseControl.move (GridDirection.XPositiv);
				break;
				
			case HopterMove.ZNeg:
				baseControl.move (GridDirection.ZNegativ);
				break;
				
			case HopterMove.XNeg:
				baseControl.move (GridDirection.XNegativ);
				break;
				
			case HopterMove.Clock:
				// Disabling stops Update from calling turn again; rotationDone in the turret calls
				// digestCallback, which re-enables and advances.
				turretControl.turn (90f);
				enabled = false;
				break;
				
			case HopterMove.CounterClock:
				turretControl.turn (-90f);
				enabled = false;
				break;
				
			case HopterMove.TurnAround:
				turretControl.turn (180f);
				enabled = false;
				break;
				
			case HopterMove.Up5:
				// Stays enabled; lift ignores calls while a lift runs, and its coroutine calls
				// digestCallback on reaching the target 5 units up or down.
				turretControl.lift (true);
				break;
				
			case HopterMove.Down5:
				turretControl.lift (false);
				break;
				
			case HopterMove.GrappleUp:
				adjustGrapple(true);
				moveStep ++;
				break;
				
			case HopterMove.GrappleDown:
				adjustGrapple(false);
				moveStep ++;
				break;
				
			case HopterMove.JumpA:
				jumpToPosition(1);
				// call the base controller at new pos and set it axis
				baseControl.initialize();
				moveStep ++;
				break;
				
			case HopterMove.JumpB:
				jumpToPosition(2);
				// call the base controller at new pos and set it axis
				baseControl.initialize();
				moveStep ++;
				break;
				
			} // end switch
			
		} else {
			// end of the sequence stop and boost back to start
			reset();
		}
		
	}
	
	
	// Start
	internal void startHopter () {
		// Resumes from the current moveStep, which is the step after a WaitForClark.
		enabled = true;
	}
	
	
	// The Digest Callback
	internal void digestCallback () {
		// and now on we are lifting off
		enabled = true;
		// Shared completion path for the base mover and the turret.
		moveStep ++;
	}
	
	private void jumpToPosition(int number) {
		// screech we jump
		switch(number){
			
		case 1:
			figure_trans.position = jumpPosA_trans.position;
			towel_trans.position = jumpPosA_trans.position;
			break;
			
		case 2:
			figure_trans.position = jumpPosB_trans.position;
			towel_trans.position = jumpPosB_trans.position;
			break;
			
		}
	}	
	
	/// <summary>
	/// The argument, not the field of the same name, chooses attach or detach; the field is left
	/// unchanged.
	/// </summary>
	private void adjustGrapple(bool grapple) {
		// attach the object to the hopper or parent it back up
		if (grappled_trans != null) {
			if (grapple) {
				// parent grapple object
				grappled_trans.parent = figure_trans;
				// After parenting, the object is snapped to the grapple point so it moves with the
				// figure.
				grappled_trans.position = grapplePos_trans.position;
			} else {
				// ungrapple the object
				grappled_trans.parent = ungrappled_trans;
			}
		}
	}
	
	
	/// <summary>
	/// Leaves the transforms where they are; only respawn moves them back.
	/// </summary>
	private void reset () {
		// clear Movestep
		moveStep = 0;
		pausing = false;
		this.enabled = false;
	}
	
	
	
	// pausing bool
	private IEnumerator timePause() {
		// With the default 1.8, the step advances 1.8 seconds after the Pause step began.
		yield return new WaitForSeconds(pauseDuration);
		pausing = false;
		moveStep ++;
	}
	
	
}
