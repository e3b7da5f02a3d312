using UnityEngine;
using System.Collections;

/// <summary>
/// This component contains methods for walking, track physics simulation, including up and down slopes inclinations
/// triggered by entering into ramps.
/// 
/// - adapted to modularized heart component (<c>NPCDroneControlHeart.cs</c>)
/// 
/// </summary>
public class NPCDroneControlBase : MonoBehaviour
{
	private const float walkHeightMax = 4.7f;			// max. height at ramp points
	private const float walkHeightMin = 0f;
	private const float rampLength = 10f;				// the ramp length itself (x and y shifts are caused by rotation) 
	
	// 0.70f is a reference to the walksystem: drone collider will be 7 units heigth in Unity. Therefore the
	// collider will trigger the ramp only 0.7f before it reaches it. (Also I could have used ''5f'' as I faked the mesh placement
	// in the model. ;) CHANGE: In the final show the ramp is 5 units high. As this one start desription height is the drones
	// center, it triggers at this moment not at the seen ramptip. Therefore the 5 units are adjusted for the center.
	private const float rampLanding = 0.7f;
	/// <summary>
	/// The ramp angle - used for rotation and gradient computation.
	/// Height difference divided by the length of the slope (10 units).
	/// </summary>
	private const float rampAngle = 28.1f;
	private const float COLLISION_HEIGHT = 0.7f;
	private const float GridSize = 5f;					// every step is always 5 units
	public GameObject inclinationHolder;

	private Transform baseTrans;
	private Transform towelTrans;
	private Transform inclinationTrans;
	
	private PatternDroneControlBrain brainControl;
	private NPCDroneControlPathfinder pathControl;
	private NPCDroneControlTurret turretControl;
	private NPCDroneControlAnimation animControl;
	private NPCControlTowel towelControl;
	
	public float walkSpeed = 2;	// 2=normal, 1=slow, 5=fast, has to stay in the component, can't be moved into the heart
	private Vector3 back;
	private Vector3 dest;
	private Vector3 start;
	private GridDirection baseDirection;
	private GridDirection moveIntention = GridDirection.None;
	private GridDirection currentDirection = GridDirection.None;
	
	private bool isMoving;
	private bool isReady = true;
	private bool hasStoppedWalking = true;
	private bool isWaitingForTurret;
	private int inclinationToFollow;
	private bool doInclinationReset = true;
	private enum Inclination { up, straight, down }
	private Inclination droneInclination = Inclination.straight;
	private DroneRampLiftDirection rampLiftDirection;
	private GridDirection inclinationAxis = GridDirection.ZPositiv;
	private Vector3 rampStartPos = Vector3.zero;
	private Collider rampUsedCollider;
	private LayerMask moveCollisionLayers;
	private LayerMask guidedCollisionLayers;
	private float rampRads;
	private float rampOffset;
	private string rotationName = "inclinationRotateBy";
	private float rotationSpeed = 0.5f;
	private float rotationDelay;
	private iTween.EaseType rotationEase = iTween.EaseType.easeOutQuad;
	private string rotationComplete = "fixInclinationStatus";
	private Hashtable rotationHashTable  = new Hashtable();
	

	public void setUp(NPCDroneControlHeart heartControl)
	{
		brainControl = heartControl.brainControl;
		pathControl = heartControl.pathControl;
		turretControl = heartControl.turretControl;
		animControl   = heartControl.animControl;
		towelControl  = heartControl.towelControl;

		baseTrans = heartControl.droneBase_move.transform;
		towelTrans = heartControl.droneTowel_move.transform;
		inclinationTrans = inclinationHolder.transform;
		
		if(heartControl.droneType == DroneType.floor) {
			moveCollisionLayers = Common.layerGeneralMoveCollision;
			guidedCollisionLayers = Common.layerGeneralMoveCollision;
		}
		else {
			moveCollisionLayers = Common.layerEnemyFlyingCollision;
			guidedCollisionLayers = Common.layerDroneFlyingCollision;
		}
		
		// 28.1 degrees is about 0.4904 rad and tan of it about 0.534, so rampOffset is about 0.534
		// * 0.7, roughly 0.374. Only down ramps add this offset.
		rampRads = (float)System.Math.PI * rampAngle  / 180;	// ramp radians (should be 0.49043754 at the moment)
		rampOffset = Mathf.Tan(rampRads) * Mathf.Abs(rampLanding);

		iTween.Init(inclinationHolder);
		
		back = baseTrans.position;
		dest = back;
		start = back;
	}
	
    
	/// <summary>
	/// Walk in moving direction
	/// </summary>
	/// <returns>
	/// Lets the brain control know when the current direction is initialized in order to allow for manual re-decision
	/// during a free roam cycle.
	/// </returns>
	/// <param name='droneMode'>
	/// Drone mode.
	/// </param>
	/// <param name='guidedDirection'>
	/// Guided direction.
	/// </param>
	/// <param name='justReleased'>
	/// Just released is a special case handling for grapple release to enable direction updates.
	/// </param>
	internal bool walk(DroneMode droneMode, GridDirection guidedDirection, bool justReleased)
	{
		// True only on the call that actually starts a new step.
		bool wasInitialized = false;
		
		// If just released, reset the walking logic lock for switching to another direction
		if(justReleased) {
			// Clearing hasStoppedWalking lets the idle animation be sent again once the drone
			// stands still.
			hasStoppedWalking = false;
		}
		
		if(isReady) {
			
			if(!isMoving) {
				//determine the next direction to walk in
				#region determine next direction
				
				// Wait while turret is aligning towards next walk direction - also prevent multiple re-alignments
				if(!isWaitingForTurret) {
					// There is no default case. Other modes leave moveIntention as it was.
					switch(droneMode) {
						case DroneMode.Free:
							moveIntention = pathControl.findFreePath();
							break;
						case DroneMode.Program:
							moveIntention = guidedDirection;
							break;
						case DroneMode.Docked:
							brainControl.setDroneMode(DroneMode.Docked);
							moveIntention = GridDirection.None;
							break;
					}
					
					// Check if brain input was of direction type (can be none for idles) to enable double-checking on directions
					if(moveIntention != GridDirection.None) {
						brainControl.initializedDirection = true;
						
						// Only initializes with new redecision if drone has really finished its last elemental step
						// (this is getting called all the time but only returns true on first direction selection)
						if(turretControl != null && turretControl.alignTurretToWalk(moveIntention)) {
							isWaitingForTurret = true;
						}
					}
				}
				#endregion
				
				LayerMask colCheckLayers = moveCollisionLayers;
				if(brainControl.behaviour == PatternDroneControlBrain.DroneBehaviour.Guided) {
					colCheckLayers = guidedCollisionLayers;
				}
				// The step starts when there is no turret, no alignment is pending, or
				// getTurretStatus is false. isWaitingForTurret is cleared either way.
				if(turretControl == null || !isWaitingForTurret || !turretControl.getTurretStatus()) {
					if(moveIntention != GridDirection.None 
					 && !NPCProcedures.checkNearCollision(baseTrans.position, moveIntention, 0, colCheckLayers)) 
					{
						// The destination keeps the current height, so the new step does not
						// change y.
						dest.y = baseTrans.position.y;
						NPCProcedures.setGridDestination(moveIntention, ref start, ref dest, baseTrans, towelTrans);
						
						// On a towel conflict the drone cancels the step and snaps dest, start,
						// back and the towel back to its current position.
						if(!towelControl.checkTowelConflict(dest)) { 
							currentDirection = moveIntention;

							if(animControl != null) {
								animControl.adjustWalkAnimation(calcAnimationDirection(moveIntention, baseDirection), false);
							}
							
							isMoving = true;
							wasInitialized = true;
							hasStoppedWalking = false;
						}
						else {
							isMoving = false;
							moveIntention = GridDirection.None;
							dest = baseTrans.position;
							start = dest;
							back = dest;
							towelTrans.position = dest;
						}
					}
					isWaitingForTurret = false;
				}
			} 
			
			// isMoving may have been set on this same call, so the first translation happens in
			// the frame the step starts.
			if(isMoving) {
				// Move the drone on the grid by stepsize according to direction
				translateBasePosition(moveIntention);
				
			}
			else {
				// hasStoppedWalking makes the idle animation go out once per stop, never while
				// docked.
				if(droneMode != DroneMode.Docked && !hasStoppedWalking) {
					hasStoppedWalking = true;
					if(animControl != null) {
						animControl.adjustWalkAnimation(RelativeHeadDirection.None, false);
					}
				}
			}
		}
		
		return wasInitialized;
	}

	/// <summary>
	/// Only for collateral drones that have been removed from scene and are respawned from current 'new' position.
	/// </summary>
	/// <param name='respawnPosition'>
	/// Respawn position.
	/// </param>
	/// <param name='respawnRotation'>
	/// Respawn rotation.
	/// </param>
	internal void adjustRespawn(Vector3 respawnPosition, Quaternion respawnRotation)
	{
		// Must run first. It clears isReady so walk does nothing while the drone is repositioned,
		// and it parks the towel.
		stopWalkCycle();

		inclinationToFollow = 0;
		droneInclination = Inclination.straight;
		rampLiftDirection = DroneRampLiftDirection.none;
		rampStartPos = Vector3.zero;
		if(rampUsedCollider != null) {
			rampUsedCollider.enabled = false;
			rampUsedCollider = null;
		}
		
		baseTrans.position = respawnPosition;
		baseTrans.rotation = respawnRotation;
		towelTrans.position = respawnPosition;

		// Reset the inclinations if (directly after death) tween call for inclination is active
		if(!doInclinationReset) {
			iTween.Stop(inclinationHolder);
			iTween.Init(inclinationHolder);
		}
		inclinationTrans.localRotation = Quaternion.identity;
		
		// false keeps the current baseDirection, which the turret is then aligned to.
		resetWalkCycle(false);
		
		// GAMEPLAY CHANGE: Now the turret will align into positive z-direction directly on respawn.
		if(turretControl != null) {
			turretControl.adjustRespawn(baseDirection);
		}
	}
	
    /// <summary>
	/// Stops the walk cycle.
	/// </summary>
	internal void stopWalkCycle()
	{
		isReady = false;
		isMoving = false;
		isWaitingForTurret = false;
		hasStoppedWalking = true;
		moveIntention = GridDirection.None;
		towelTrans.collider.enabled = false;
		// While walking is stopped, the towel is parked far above the level with its collider off.
		towelTrans.position = new Vector3(0, 1000, 0);
		pathControl.resetPathfinder();
	}
	
	/// <summary>
	/// Called after respawn, resumes walk cycle with new start conditions 
	/// (without compass heading if inside off level)
	/// </summary>
	internal void resetWalkCycle(bool recalculateHeading)
	{
		if(recalculateHeading) {
			setBaseDirection(GridDirection.None);
		}
		
		// back, dest and start all collapse onto the current position, so the next step starts
		// from here.
		back.x = baseTrans.position.x;
		back.y = baseTrans.position.y;
		back.z = baseTrans.position.z;
		dest = back;
		start = back;
		towelTrans.position = baseTrans.position;
		
		towelTrans.collider.enabled = true;
		isReady = true;
	}


	internal void setBaseDirection(GridDirection direction)
	{
		if(direction == GridDirection.None) {
			baseDirection = NPCProcedures.getDirectionFromAngle(baseTrans.eulerAngles.y);
		}
		else {
			baseDirection = direction;
		}
	}

	internal void setRamp(DroneRampLiftDirection rampVerticalDirection, Vector3 startPos, Collider rampCollider)
	{
		rampLiftDirection = rampVerticalDirection;
		rampStartPos = startPos;
		if(rampVerticalDirection != DroneRampLiftDirection.none) {
			rampUsedCollider = rampCollider;
			// Two tilt stages are pending: one on entering the slope and one on leaving it.
			inclinationToFollow = 2;
			
			// The tilt axis follows from the move direction relative to the base heading. With
			// None, the tilt stages still advance but rotate by 0 around "x".
			RelativeHeadDirection upwardsAlignment = calcAnimationDirection(currentDirection, baseDirection);
			switch(upwardsAlignment) {
				case RelativeHeadDirection.Forward:
					inclinationAxis = GridDirection.XNegativ;
					break;
				case RelativeHeadDirection.Back:
					inclinationAxis = GridDirection.XPositiv;
					break;
				case RelativeHeadDirection.Right:
					inclinationAxis = GridDirection.ZPositiv;
					break;
				case RelativeHeadDirection.Left:
					inclinationAxis = GridDirection.ZNegativ;
					break;
				default:
					inclinationAxis = GridDirection.None;
					break;
			}
		}
		else {
			rampUsedCollider = null;
			inclinationAxis = GridDirection.None;
		}
	}

	/// <summary>
	/// Maps a world move direction to a head-relative one. The result is None when either direction
	/// is None.
	/// </summary>
	private RelativeHeadDirection calcAnimationDirection(GridDirection moveDirection, GridDirection baseOrientation)
	{
		RelativeHeadDirection animDirection = RelativeHeadDirection.None;
		switch(baseOrientation) {
			case GridDirection.ZPositiv:
				switch(moveDirection) {
					case GridDirection.ZPositiv:
						animDirection = RelativeHeadDirection.Forward;
						break;
					case GridDirection.XPositiv:
						animDirection = RelativeHeadDirection.Right;
						break;
					case GridDirection.ZNegativ:
						animDirection = RelativeHeadDirection.Back;
						break;
					case GridDirection.XNegativ:
						animDirection = RelativeHeadDirection.Left;
						break;
				}
				break;
			case GridDirection.XPositiv:
				switch(moveDirection) {
					case GridDirection.ZPositiv:
						animDirection = RelativeHeadDirection.Left;
						break;
					case GridDirection.XPositiv:
						animDirection = RelativeHeadDirection.Forward;
						break;
					case GridDirection.ZNegativ:
						animDirection = RelativeHeadDirection.Right;
						break;
					case GridDirection.XNegativ:
						animDirection = RelativeHeadDirection.Back;
						break;
				}
				break;
			case GridDirection.ZNegativ:
				switch(moveDirection) {
					case GridDirection.ZPositiv:
						animDirection = RelativeHeadDirection.Back;
						break;
					case GridDirection.XPositiv:
						animDirection = RelativeHeadDirection.Left;
						break;
					case GridDirection.ZNegativ:
						animDirection = RelativeHeadDirection.Forward;
						break;
					case GridDirection.XNegativ:
						animDirection = RelativeHeadDirection.Right;
						break;
				}
				break;
			case GridDirection.XNegativ:
				switch(moveDirection) {
					case GridDirection.ZPositiv:
						animDirection = RelativeHeadDirection.Right;
						break;
					case GridDirection.XPositiv:
						animDirection = RelativeHeadDirection.Back;
						break;
					case GridDirection.ZNegativ:
						animDirection = RelativeHeadDirection.Left;
						break;
					case GridDirection.XNegativ:
						animDirection = RelativeHeadDirection.Forward;
						break;
				}
				break;
		}
		return animDirection;
	}


    /// <summary>
    /// Moves the base position on the grid.
    /// </summary>
    /// <param name="moveDirection">Move direction.</param>
	private void translateBasePosition(GridDirection moveDirection)
	{
		bool gridArrival = NPCProcedures.moveOnGrid(moveDirection, dest, walkSpeed, baseTrans);
		
		// Height is overridden only while a ramp lift direction is set. Otherwise moveOnGrid alone
		// decides the position.
		if(rampLiftDirection != DroneRampLiftDirection.none) {
			baseTrans.position = new Vector3(baseTrans.position.x, calculateWalkHeight(moveDirection), baseTrans.position.z);
		}
		
		if(brainControl.droneMode == DroneMode.Free && NPCProcedures.checkDestinationtArrival(baseTrans.position, dest, GridSize)) {
			brainControl.initializedDirection = false;
		}
		
		// Update the local walk positions with reached steps according to direction
		if(gridArrival) {
			setGridArrival();
		}
	}
	
	
	/// <summary>
	/// Marks a fresh brain redecision by setting its initializedDirection lock to false.
	/// </summary>
	private void setGridArrival()
	{
		// Only x and z are taken over. The y of back and start stays as it was.
		back.x = baseTrans.position.x;
		back.z = baseTrans.position.z;
		start.x = back.x;
		start.z = back.z;
		
		// currentDirection is a variable that only stores the moving direction in time between two steps (starting with
		// arrival at first and ending with arrival at second grid piece)
		currentDirection = GridDirection.None;
		brainControl.initializedDirection = false;
		isMoving = false;
	}
	
	
	private float calculateWalkHeight(GridDirection moveDirection)
	{
		// Height rises linearly with the distance from rampStartPos along the walk axis. Going up
		// 5 units gives 0.534 * 5, about 2.67. Going down, the height at distance d is 4.7 - 0.534
		// * d + 0.374, which reaches 0 at about d = 9.5.
		float drawnWalkLength = 0;
		float walkHeight = 0f;
		
		switch(rampLiftDirection) {
			case DroneRampLiftDirection.up:
				if(moveDirection == GridDirection.ZPositiv | moveDirection == GridDirection.ZNegativ ) {
					drawnWalkLength = Mathf.Abs(baseTrans.position.z - rampStartPos.z);
					walkHeight = walkHeightMin + Mathf.Tan(rampRads) * drawnWalkLength;				
				}
				else if(moveDirection == GridDirection.XPositiv | moveDirection == GridDirection.XNegativ) {
					drawnWalkLength = Mathf.Abs(baseTrans.position.x - rampStartPos.x);
					walkHeight = walkHeightMin + Mathf.Tan(rampRads) * drawnWalkLength;				
				}
				break;
			case DroneRampLiftDirection.down:
				if(moveDirection == GridDirection.ZPositiv | moveDirection == GridDirection.ZNegativ ) {
					drawnWalkLength = Mathf.Abs(baseTrans.position.z - rampStartPos.z);
					walkHeight = walkHeightMax - Mathf.Tan(rampRads) * drawnWalkLength;				
				}
				else if(moveDirection == GridDirection.XPositiv | moveDirection == GridDirection.XNegativ) {
					drawnWalkLength = Mathf.Abs(baseTrans.position.x - rampStartPos.x);
					walkHeight = walkHeightMax - Mathf.Tan(rampRads) * drawnWalkLength;				
				}
				walkHeight += rampOffset;
				break;
		}

		// Clamped to 0 .. 4.7. Going up, tan * distance passes 4.7 at about 8.8 units.
		if(walkHeight < walkHeightMin) {
			walkHeight = walkHeightMin;
		} else if(walkHeight > walkHeightMax) {
			walkHeight = walkHeightMax;
		}
		
		// INCLINATION: Adjusting temporary rotated drone local transform while walking a ramp slope.
		adjustForRampInclination(drawnWalkLength);
		
		return walkHeight;
	}
	
	/// <summary>
	/// Rotates the drone by using its temporary parent by animation helper 'iTween'.
	/// 
	///There is a selection for each walk-direction / ramp-direction combination:
	/// 	* four possible walk directions (4)
	/// 	* x vs. z axis direction of drone slope movement (2)
	/// 	* positiv / negativ inclination on ramp-direction on downhill-walk-direction (2)
	/// 	
	/// Total amount of selections what to do is (4 * 2 *2 = 16)
	/// 
	/// The base model doesn't contain any temporary system that performs this, instead these (temporary) corrections
	/// are needed because the drone is programmed to basically walk in world-space on an x-z plane. So the physics
	/// written for motion don't support the drone rotation on colliding with ramps.
	/// </summary>
	/// <param name='inclinationDistance'>
	/// Distance walked on the ramp so far.
	/// </param>
	private void adjustForRampInclination(float inclinationDistance)
	{
		// Two-stage tilt. At 2 the drone tilts once it has covered rampLanding (0.7) on the slope.
		// At 1 it tilts back at rampLength - rampLanding (9.3). At 0 nothing more happens until
		// setRamp is called again. Down ramps use the opposite sign to up ramps for the same axis.
		if(inclinationToFollow > 0) {
			string axis = "x";
			float angle = 0;
			bool rotateNow = false;
			switch(rampLiftDirection) {
				case DroneRampLiftDirection.up:
					if(inclinationToFollow == 2 && droneInclination == Inclination.straight 
						&& inclinationDistance >= rampLanding 
					) {
						droneInclination = Inclination.up;
						inclinationToFollow--;
						rotateNow = true;
						switch(inclinationAxis) {
							case GridDirection.XPositiv:
								axis = "x";
								angle = rampAngle;
								break;
							case GridDirection.XNegativ:
								axis = "x";
								angle = -rampAngle;
								break;
							case GridDirection.ZPositiv:
								axis = "z";
								angle = rampAngle;
								break;
							case GridDirection.ZNegativ:
								axis = "z";
								angle = -rampAngle;
								break;
						}
					}
					else if(inclinationToFollow == 1 && droneInclination == Inclination.up 
						&& inclinationDistance >= (rampLength - rampLanding))
					{
						droneInclination = Inclination.straight;
						inclinationToFollow--;
						rotateNow = true;
						switch(inclinationAxis) {
							case GridDirection.XPositiv:
								axis = "x";
								angle = -rampAngle;
								break;
							case GridDirection.XNegativ:
								axis = "x";
								angle = rampAngle;
								break;
							case GridDirection.ZPositiv:
								axis = "z";
								angle = -rampAngle;
								break;
							case GridDirection.ZNegativ:
								axis = "z";
								angle = rampAngle;
								break;
						}
					}
					break;
				case DroneRampLiftDirection.down:
					if(inclinationToFollow == 2 && droneInclination == Inclination.straight 
						&& inclinationDistance >= rampLanding
					) {
						droneInclination = Inclination.down;
						inclinationToFollow--;
						rotateNow = true;
						switch(inclinationAxis) {
							case GridDirection.XPositiv:
								axis = "x";
								angle = -rampAngle;
								break;
							case GridDirection.XNegativ:
								axis = "x";
								angle = rampAngle;
								break;
							case GridDirection.ZPositiv:
								axis = "z";
								angle = -rampAngle;
								break;
							case GridDirection.ZNegativ:
								axis = "z";
								angle = rampAngle;
								break;
						}
					}
					else if(inclinationToFollow == 1 && droneInclination == Inclination.down 
						&& inclinationDistance >= (rampLength - rampLanding))
					{
						droneInclination = Inclination.straight;
						inclinationToFollow--;
						rotateNow = true;
						switch(inclinationAxis) {
							case GridDirection.XPositiv:
								axis = "x";
								angle = rampAngle;
								break;
							case GridDirection.XNegativ:
								axis = "x";
								angle = -rampAngle;
								break;
							case GridDirection.ZPositiv:
								axis = "z";
								angle = rampAngle;
								break;
							case GridDirection.ZNegativ:
								axis = "z";
								angle = -rampAngle;
								break;
						}
					}
					break;
			}
				
			if(rotateNow) {
				rotateNow = false;
				
				// The shared Hashtable is reused for every tilt. Hashtable.Add throws on a key
				// that already exists, so it must be cleared first.
				rotationHashTable.Clear();
				rotationHashTable.Add("name", rotationName);
				// iTween RotateBy reads its amount in full turns and multiplies it by 360, so the
				// angle is divided by 360 here: 28.1 / 360 is about 0.078 turns, which gives 28.1
				// degrees.
				rotationHashTable.Add(axis, angle/360);		// Workaround
				rotationHashTable.Add("time", rotationSpeed);
				rotationHashTable.Add("delay", rotationDelay);
				rotationHashTable.Add("easetype", rotationEase);
				rotationHashTable.Add("oncomplete", rotationComplete);
				rotationHashTable.Add("oncompletetarget", this.gameObject);
				iTween.RotateBy(inclinationHolder, rotationHashTable);
				
				// Stays false from the start of a tilt until fixInclinationStatus runs.
				// adjustRespawn reads it to stop a tween that is still running.
				doInclinationReset = false;
			}
		}
	}
	
	/// <summary>
	/// iTween calls this by name through "oncomplete" (rotationComplete). Renaming the method
	/// silently stops doInclinationReset from being restored.
	/// </summary>
	private void fixInclinationStatus()
	{
		doInclinationReset = true;
	}
}
