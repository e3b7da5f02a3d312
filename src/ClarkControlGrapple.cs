/*
 * Handles Clark's grapple. It picks up the box, drone or clara object in the cell ahead of the
 * turret, carries it by reparenting it under the turret, and puts it back down. Button presses
 * reach reactOnInput, which acts only while Clark stands exactly on a grid point and the turret is
 * not turning; otherwise one press waits in a one-slot cache and is replayed on a later call.
 * While grappling, the turret and walk base ask checkGrappleTurnBlock, checkGrappleMoveBlock and
 * checkGrappleBeamCut whether a step is allowed, using raycasts one grid cell long. The shared
 * turretInAction and walkbaseInAction flags decide whether a blocked step is queued behind the
 * other part's action or stopped with a warning sound. setUp must run before any other call,
 * because it fills every reference and creates the cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Class ClarkControlGrapple.
/// Module for Clark's grapple behaviour. 
/// Part of ClarkControlBrain module set.
/// </summary>
public class ClarkControlGrapple : IControlable {

#region constants
	/// <summary>
	/// Kind of object currently held. checkGrappleReach picks it from the layer of the object hit,
	/// and releaseGrapple uses it to choose which transforms to restore; none means nothing is
	/// held.
	/// </summary>
	internal enum GrappableType {none, box, drone, clara};
	private const float grappleTolerance = 2.0f;
	private const float grappleHeight = 0.6f;
	/// <summary>
	/// Y position given to a box's lift transform when it is released, putting it back on the
	/// floor.
	/// </summary>
	private const float boxZeroY = 1.3f;
	/// <summary>
	/// Y position given to a box's lift transform when it is grabbed; the clara object is lifted to
	/// a literal 0.9 instead.
	/// </summary>
	private const float grappleLiftY = 1.9f;
	private const int GRID_INT = 5;
	/// <summary>
	/// Edge length of one grid cell. It serves as the length of every collision ray, as the offset
	/// to a neighbouring cell, and as the divisor in the grid alignment test of reactOnInput.
	/// </summary>
	private const float GRID_FLOAT = 5f;
	/// <summary>
	/// Height above Clark's feet at which all horizontal rays are cast.
	/// </summary>
	private const float COLLISION_HEIGHT = 0.7f;
#endregion constants

#region Cached fields
	private LayerMask layerGrappable = Common.layerGrappable;
	private LayerMask layerCollision = Common.layerClarkBoxCollision;
	private LayerMask layerGrappleCut = Common.layerGrappleCutCollision;
	private LayerMask layerPits = Common.layerPitMoveCollision;
	/// <summary>
	/// Shared, reused ray origin. Each check overwrites its fields before casting, so its values
	/// between calls have no meaning; processInput declares its own local of the same name.
	/// </summary>
	private Vector3 rayOrigin = new Vector3(0f, COLLISION_HEIGHT, 0f);
	/// <summary>
	/// Offsets of one cell to the right and left of the walk base's current move. They are written
	/// only inside checkGrappleTurnBlock while the base is moving.
	/// </summary>
	private Vector3 rayDirectionR = Vector3.zero;
	private Vector3 rayDirectionL = Vector3.zero;
#endregion Cached fields

#region Public fields
	/// <summary>
	/// True from a successful grapple until releaseGrapple runs; every block check returns None
	/// while it is false.
	/// </summary>
	internal bool isGrappling = false;
#endregion Public fields

#region Private fields
	private Transform clarkFigure_trans;
	private Transform clarkTurret_trans;
	private Transform grappleSnapPoint;
	private Transform boxes_zerospace;
	private Renderer grappleBeam_glow;
	private AudioSource audioCollisionWarning;
	private AudioSource audioGrappleUp;
	private AudioSource audioGrappleDown;
	private ClarkControlBrain controlBrain;
	private ClarkControlTurret controlTurret;
	private ClarkControlBase controlBase;
	private ClarkControlTowel controlTowel;

	// scaling up/down box
	private Transform box_lift;
	/// <summary>
	/// Parent of box_lift. This transform is what gets reparented under the turret, so the whole
	/// box turns with it.
	/// </summary>
	private Transform box_move;

	// scaling up/down drone
	private Transform drone_grab;
	/// <summary>
	/// The drone is held through a chain of four transforms: drone_grab is the collider that was
	/// hit, and each next field is the parent of the one before it.
	/// </summary>
	private Transform drone_lift;
	private Transform drone_move;
	private Transform drone_zero;

	// input caching
	private int capacityMax = 1;
	private List<PlayerInput> inputCache = null;
	/// <summary>
	/// Set while a turret rotation is being checked or carried out, and cleared by
	/// finalizeTurretAction or by a blocked turn. checkGrappleMoveBlock reads it to queue a blocked
	/// base move instead of stopping it.
	/// </summary>
	private bool turretInAction = false;
	/// <summary>
	/// Mirror of turretInAction for the walk base; it is set in checkGrappleMoveBlock and read by
	/// checkGrappleTurnBlock.
	/// </summary>
	private bool walkbaseInAction = false;
	/// <summary>
	/// Keeps the warning sound from restarting until unflagAudioBlock clears it through the brain's
	/// timer.
	/// </summary>
	private bool isPlayingAudio = false;
	/// <summary>
	/// Set when the clara object is grabbed. While it is true, releaseGrapple does nothing at all.
	/// </summary>
	private bool claraReleaseBlock = false;
	internal GrappableType grabType = GrappableType.none;

	// drone behaviour
	private DroneMode grappledDroneMode;
	private NPCDroneControlBrain droneBrainControl;
	private ItemBoxDamageTrigger boxControl;

	// collision control
	private GenericCallback talkInterruptCallback = null;
#endregion Private fields

#region Initialization
	public ClarkControlGrapple ()
	{

	}
		
	/// <summary>
	/// Copies the shared references from Common and creates the input cache. No other method checks
	/// for a missing reference, so this must be called first.
	/// </summary>
	public void setUp() {
		clarkFigure_trans = Common.clarkFigure_trans;
		clarkTurret_trans = Common.clarkTurret_trans;
		grappleSnapPoint = Common.positionGrappleSnap;
		boxes_zerospace = Common.boxesZerospace;
		grappleBeam_glow = Common.grappleBeam_glow;
		audioCollisionWarning = Common.audioCannotMove;
		audioGrappleDown = Common.audioGrappleDown;
		audioGrappleUp = Common.audioGrappleUp;
		controlBrain = Common.clarkBrainControl;
		controlBase = Common.clarkBaseControl;
		controlTurret = Common.clarkTurretControl;
		controlTowel = Common.clarkTowelControl;
		inputCache = new List<PlayerInput>();
		// Capacity is only a preallocation hint for List; the one-item limit is enforced by the
		// Count check in storeInput.
		inputCache.Capacity = capacityMax;
	}
	
	#endregion

#region Control methods
	/// <summary>
	/// Method storeInput
	/// Store input for cached execution or temporary storage in local inputCache queue. If not, recycle input container.
	/// </summary>
	/// <param name="playerInput">PlayerInput</param>
	protected void storeInput(PlayerInput playerInput) {
		// With a one-slot cache, a second press arriving while one is already waiting is
		// discarded, so the earlier press wins.
		if(inputCache.Count < capacityMax) {
			inputCache.Add(playerInput);
		} else {
			recycleInput(playerInput);
		}
	}

	/// <summary>
	/// Method obtainInput
	/// Pull next item from local inputCache queue.
	/// </summary>
	/// <returns>PlayerInput</returns> Item from inputCache container
	protected PlayerInput obtainInput() {
		// Assumes the cache is not empty; both callers check Count first.
		PlayerInput playerInput = inputCache[0];
		inputCache.RemoveAt(0);
		return playerInput;
	}

	/// <summary>
	/// Method recycleInput
	/// Clean through used containers.
	/// </summary>
	/// <param name="playerInput">PlayerInput</param>
	protected void recycleInput(PlayerInput playerInput) {
		// Hands the container back to the shared pool, so the caller must not use it afterwards.
		InputRecyclePool.recycleInputContainer(playerInput);
	}

	/// <summary>
	/// Method processInput
	/// Process finally accepted player input.
	/// </summary>
	/// <param name="playerInput">PlayerInput</param>
	protected void processInput(PlayerInput playerInput) {
		// A registered talk callback takes precedence over grapple and release.
		if(talkInterruptCallback != null) {
			talkInterruptCallback();
		} else {
			if(isGrappling) {
				// Ray starts 20 units up above the snap point where the held object hangs and
				// points straight down over 20 units, looking for a pit collider below it.
				Vector3 rayOrigin = new Vector3(grappleSnapPoint.position.x, 20f, grappleSnapPoint.position.z);
				Ray pitCheckRay = new Ray(rayOrigin, Vector3.down);
				bool isInAir = Physics.Raycast(pitCheckRay, 20f, layerPits);
				// The object is dropped only where no pit collider is below the snap point; over a
				// pit, the release is refused and only the warning plays.
				if(!isInAir) {
					releaseGrapple(false);
				} else {
					playWarningAudio();
				}
			} else {
				grapple();
			}
		}
		// The input is returned to the pool on every path, including after the callback.
		recycleInput(playerInput);
	}
	
	/// <summary>
	/// Method reactOnInput
	/// Called on input button down events. Determine whether input was accepted or should be bounced and cached for next valid time window.
	/// </summary>
	/// <param name="playerInput">PlayerInput</param>
	public void reactOnInput(PlayerInput playerInput) {
		bool isNarrativeBlock = false;
		// Either block counter above zero counts as a narrative block.
		if(controlBrain.narrativeBlock > 0 | controlBrain.elevatorBlock > 0) {
			isNarrativeBlock = true;
		}
		bool reactImmediately = true;
		bool isOnGridTop = false;
		// Exact float modulo test: Clark is accepted only while standing on a grid point. At x =
		// 10 the remainder is 0; mid-move at x = 7.5 it is 2.5 and the press is deferred. A
		// negative multiple such as -5 gives -0, which still equals 0.
		if(clarkFigure_trans.position.x % GRID_FLOAT == 0f) {
			if(clarkFigure_trans.position.z % GRID_FLOAT == 0f) {
				isOnGridTop = true;
			}
		}
		// A waiting press is handled before the new one. Even when it gets processed now,
		// reactImmediately stays false, so the new press cannot run in this same call and goes to
		// storeInput, into the slot just freed.
		if(inputCache.Count > 0) {
			reactImmediately = false;
			if(isOnGridTop && !controlTurret.getIsTurning()) {
				if(!isNarrativeBlock) {
					processInput(obtainInput());
				} else {
					// During a narrative block, the waiting press is thrown away instead of run.
					recycleInput(obtainInput());
				}
			}
		}
		// Presses without grappleInputDown are dropped. Under a narrative block a press is dropped
		// too, unless a talk callback is registered, in which case it flows on and processInput
		// calls the callback.
		if(!playerInput.grappleInputDown | (isNarrativeBlock && talkInterruptCallback == null)) {
			recycleInput(playerInput);
		} else if(reactImmediately && isOnGridTop && !controlTurret.getIsTurning()){		
			processInput(playerInput);
		} else {
			storeInput(playerInput);
		}
	}

	/// <summary>
	/// Passing null restores normal grapple handling in processInput and reactOnInput.
	/// </summary>
	public void registerTalkCallback(GenericCallback callback) {
		talkInterruptCallback = callback;
	}

	/// <summary>
	/// Method getGrappleStatus
	/// Return if grappling is active.
	/// </summary>
	/// <returns>bool</returns> Flag if grappling is in engage
	public bool getGrappleStatus() {
		return isGrappling;
	}

	/// <summary>
	/// Returns the brain of the held drone; it is null when no drone is held, since releaseGrapple
	/// clears it.
	/// </summary>
	internal NPCDroneControlBrain getGrappledDroneLink() {
		return droneBrainControl;
	}
#endregion Control methods

#region Service methods
	/// <summary>
	/// Method checkGrappleBeamCut
	/// Check if turret movement is allowed while grappling with cuttable obstacles ahead. Release grapple on collisions.
	/// </summary>
	/// <returns>bool</returns> Flag if movement on heading was blocked, thus grapple was cut
	public bool checkGrappleBeamCut() {
		// Casts one cell from Clark along the turret heading on the cut layer, and a hit releases
		// the grapple. It returns true on a hit even when releaseGrapple is held back by
		// claraReleaseBlock.
		bool cutBeam = false;
		if(this.isGrappling) {
			rayOrigin.x = clarkFigure_trans.position.x;
			rayOrigin.z = clarkFigure_trans.position.z;
			rayOrigin.y = clarkFigure_trans.position.y + COLLISION_HEIGHT;
			switch(controlTurret.getTurretHeading()) {
				case GridDirection.ZPositiv:
					Ray turnZpRay = new Ray(rayOrigin, Vector3.forward);
					cutBeam = Physics.Raycast(turnZpRay, GRID_FLOAT, layerGrappleCut);
					break;
				case GridDirection.XPositiv:
					Ray turnXpRay = new Ray(rayOrigin, Vector3.right);
					cutBeam = Physics.Raycast(turnXpRay, GRID_FLOAT, layerGrappleCut);
					break;
				case GridDirection.ZNegativ:
					Ray turnZnRay = new Ray(rayOrigin, Vector3.back);
					cutBeam = Physics.Raycast(turnZnRay, GRID_FLOAT, layerGrappleCut);
					break;
				case GridDirection.XNegativ:
					Ray turnXnRay = new Ray(rayOrigin, Vector3.left);
					cutBeam = Physics.Raycast(turnXnRay, GRID_FLOAT, layerGrappleCut);
					break;
			}
			if(cutBeam) {
				releaseGrapple(false);
			}
		}
		return cutBeam;
	}

	/// <summary>
	/// Called when a turret action ends, so later base checks stop queuing behind it.
	/// </summary>
	public void finalizeTurretAction() {
		turretInAction = false;
	}

	/// <summary>
	/// Called when a base move ends, so later turn checks stop using the move destination.
	/// </summary>
	public void finalizeWalkbaseAction() {
		walkbaseInAction = false;
	}

	/// <summary>
	/// Method checkGrappleTurnBlock
	/// Check if turret rotation is allowed while grappling with covered fields. Combined turret and base rotations are queued, otherwise stopped.
	/// </summary>
	/// <returns>CollisionType</returns> Result of collision check
	internal CollisionType checkGrappleTurnBlock(GridDirection turretHeading, RotationDirection rotationIntention) {
		// Checks whether a turret turn while grappling would sweep the held object into a wall or
		// an NPC towel field. With the base moving, the turn is first checked around the move's
		// destination and then around Clark's current position; with the base idle, only the
		// current position is checked. A block returns Queue while the base is moving, otherwise
		// Stop with the warning sound.
		CollisionType colType = CollisionType.None;
		rayOrigin.y = clarkFigure_trans.position.y + COLLISION_HEIGHT;
		if(isGrappling) {
			// Stays true after an unblocked check until finalizeTurretAction is called; a blocked
			// check resets it right away.
			turretInAction = true;
			bool blockGridTurnAnticipated = false;
			bool blockOrtoTurnAnticipated = false;
			if(walkbaseInAction) {	// queue turret action for queued base operation
				Vector3 rayOrigin_c = Vector3.zero;
				rayOrigin_c.y = 1000f;
				Vector3 rayOrigin_t = Vector3.zero;
				rayOrigin_t.y = 1000f;
				// rayDirection_c is the cell the base is moving to, not a direction.
				// rayDirection_t is one cell further on. Example: Clark at (10,0,10) moving to
				// (15,0,10) gives a direction of (1,0,0), a distance of (5,0,0) and rayDirection_t
				// = (20,0,10).
				Vector3 rayDirection_c = controlBase.getMoveDestination();
				Vector3 someClarkMove = rayDirection_c - clarkFigure_trans.position;
				Vector3 clarkMoveDir = someClarkMove.normalized;
				Vector3 clarkMoveDist = clarkMoveDir * GRID_FLOAT;
				Vector3 rayDirection_t = rayDirection_c + clarkMoveDist;
				// Exact comparisons with ±1 match only axis-aligned moves. A move of +X sets left
				// to (0,0,5) and right to (0,0,-5); a zero move matches no branch and keeps the
				// previous call's offsets.
				if(clarkMoveDir.x == -1) {
					rayDirectionL.x = 0;
					rayDirectionL.z = -GRID_FLOAT;
					rayDirectionR.x = 0;
					rayDirectionR.z = GRID_FLOAT;
				} else if(clarkMoveDir.x == 1) {
					rayDirectionL.x = 0;
					rayDirectionL.z = GRID_FLOAT;
					rayDirectionR.x = 0;
					rayDirectionR.z = -GRID_FLOAT;
				} else if(clarkMoveDir.z == -1) {
					rayDirectionL.x = GRID_FLOAT;
					rayDirectionL.z = 0;
					rayDirectionR.x = -GRID_FLOAT;
					rayDirectionR.z = 0;
				} else if(clarkMoveDir.z == 1) {
					rayDirectionL.x = -GRID_FLOAT;
					rayDirectionL.z = 0;
					rayDirectionR.x = GRID_FLOAT;
					rayDirectionR.z = 0;
				}
				// Turns the screen-relative move plus the clock or counterclock turn into a
				// rotation relative to the move. For example, moving Right while turning clockwise
				// gives ToFront; any other pairing stays Fixed.
				RelativeDirection moveIntention = controlBase.getScreenRelativeMove();
				MoveRelativeRotation turnIntention = MoveRelativeRotation.Fixed;
				switch(moveIntention) {
					case RelativeDirection.Up:
						if(rotationIntention == RotationDirection.Clock) {
							turnIntention = MoveRelativeRotation.ToRight;
						} else if(rotationIntention == RotationDirection.Counterclock) {
							turnIntention = MoveRelativeRotation.ToLeft;
						}
						break;
					case RelativeDirection.Down:
						if(rotationIntention == RotationDirection.Clock) {
							turnIntention = MoveRelativeRotation.ToLeft;
						} else if(rotationIntention == RotationDirection.Counterclock) {
							turnIntention = MoveRelativeRotation.ToRight;
						}
						break;
					case RelativeDirection.Left:
						if(rotationIntention == RotationDirection.Clock) {
							turnIntention = MoveRelativeRotation.ToBack;
						} else if(rotationIntention == RotationDirection.Counterclock) {
							turnIntention = MoveRelativeRotation.ToFront;
						}
						break;
					case RelativeDirection.Right:
						if(rotationIntention == RotationDirection.Clock) {
							turnIntention = MoveRelativeRotation.ToFront;
						} else if(rotationIntention == RotationDirection.Counterclock) {
							turnIntention = MoveRelativeRotation.ToBack;
						}
						break;
				}
				// Only these pairings are ray-checked: Up and Down with ToLeft or ToRight, Left
				// and Right with ToFront. Every other pairing leaves blockOrtoTurnAnticipated
				// false.
				switch(moveIntention) {
					case RelativeDirection.Up:
						switch(turnIntention) {
							case MoveRelativeRotation.ToLeft:
								// For an Up move the rays start one cell beyond the destination:
								// first sideways, then back from that side cell toward Clark.
								// rayOrigin_t records the side cell for the towel check.
								rayOrigin.x = rayDirection_t.x;
								rayOrigin.z = rayDirection_t.z;
								Ray turnTopL1Ray = new Ray(rayOrigin, rayDirectionL);
								rayOrigin_t = rayOrigin + rayDirectionL;
								blockOrtoTurnAnticipated = Physics.Raycast(turnTopL1Ray, GRID_FLOAT, layerCollision);
								if(!blockOrtoTurnAnticipated) {
									Vector3 lRayDirection_t = rayDirection_t + rayDirectionL;
									rayOrigin.x = lRayDirection_t.x;
									rayOrigin.z = lRayDirection_t.z;
									Ray turnTopL2Ray = new Ray(rayOrigin, -clarkMoveDist);
									blockOrtoTurnAnticipated = Physics.Raycast(turnTopL2Ray, GRID_FLOAT, layerCollision);
								}
								break;
							case MoveRelativeRotation.ToRight:
								rayOrigin.x = rayDirection_t.x;
								rayOrigin.z = rayDirection_t.z;
								Ray turnTopR1Ray = new Ray(rayOrigin, rayDirectionR);
								rayOrigin_t = rayOrigin + rayDirectionR;
								blockOrtoTurnAnticipated = Physics.Raycast(turnTopR1Ray, GRID_FLOAT, layerCollision);
								if(!blockOrtoTurnAnticipated) {
									Vector3 rRayDirection_t = rayDirection_t + rayDirectionR;
									rayOrigin.x = rRayDirection_t.x;
									rayOrigin.z = rRayDirection_t.z;
									Ray turnTopR2Ray = new Ray(rayOrigin, -clarkMoveDist);
									blockOrtoTurnAnticipated = Physics.Raycast(turnTopR2Ray, GRID_FLOAT, layerCollision);
								}
								break;
						}
						break;
					case RelativeDirection.Right:
						// A ToFront turn during a sideways move casts three rays: forward from the
						// side cell next to the destination, back across from the cell ahead of
						// it, and forward from the destination itself.
						if(turnIntention == MoveRelativeRotation.ToFront) {
							Vector3 fRayDirection_c = rayDirection_c + rayDirectionL;
							rayOrigin.x = fRayDirection_c.x;
							rayOrigin.z = fRayDirection_c.z;
							Ray turnRightF1Ray = new Ray(rayOrigin, clarkMoveDist);
							rayOrigin_t = rayOrigin + clarkMoveDist;
							blockOrtoTurnAnticipated = Physics.Raycast(turnRightF1Ray, GRID_FLOAT, layerCollision);
							if(!blockOrtoTurnAnticipated) {
								Vector3 fkRayDirection_c = rayDirection_c + rayDirectionL + clarkMoveDist;
								rayOrigin.x = fkRayDirection_c.x;
								rayOrigin.z = fkRayDirection_c.z;
								Ray turnRightF2Ray = new Ray(rayOrigin, -rayDirectionL);
								blockOrtoTurnAnticipated = Physics.Raycast(turnRightF2Ray, GRID_FLOAT, layerCollision);
							}
							if(!blockOrtoTurnAnticipated) {
								rayOrigin.x = rayDirection_c.x;
								rayOrigin.z = rayDirection_c.z;
								Ray turnRightF3Ray = new Ray(rayOrigin, clarkMoveDist);
								rayOrigin_c = rayOrigin + clarkMoveDist;
								blockOrtoTurnAnticipated = Physics.Raycast(turnRightF3Ray, GRID_FLOAT, layerCollision);
							}
						}
						break;
					case RelativeDirection.Left:
						if(turnIntention == MoveRelativeRotation.ToFront) {
							Vector3 fRayDirection_c = rayDirection_c + rayDirectionR;
							rayOrigin.x = fRayDirection_c.x;
							rayOrigin.z = fRayDirection_c.z;
							Ray turnLeftF1Ray = new Ray(rayOrigin, clarkMoveDist);
							rayOrigin_t = rayOrigin + clarkMoveDist;
							blockOrtoTurnAnticipated = Physics.Raycast(turnLeftF1Ray, GRID_FLOAT, layerCollision);
							if(!blockOrtoTurnAnticipated) {
								Vector3 fkRayDirection_c = rayDirection_c + rayDirectionR + clarkMoveDist;
								rayOrigin.x = fkRayDirection_c.x;
								rayOrigin.z = fkRayDirection_c.z;
								Ray turnLeftF2Ray = new Ray(rayOrigin, -rayDirectionR);
								blockOrtoTurnAnticipated = Physics.Raycast(turnLeftF2Ray, GRID_FLOAT, layerCollision);
							}
							if(!blockOrtoTurnAnticipated) {
								rayOrigin.x = rayDirection_c.x;
								rayOrigin.z = rayDirection_c.z;
								Ray turnLeftF3Ray = new Ray(rayOrigin, clarkMoveDist);
								rayOrigin_c = rayOrigin + clarkMoveDist;
								blockOrtoTurnAnticipated = Physics.Raycast(turnLeftF3Ray, GRID_FLOAT, layerCollision);
							}
						}
						break;
					case RelativeDirection.Down:
						switch(turnIntention) {
							case MoveRelativeRotation.ToLeft:
								// For a Down move the same two-ray pattern as Up is cast, but from
								// the destination cell rather than one cell beyond it.
								rayOrigin.x = rayDirection_c.x;
								rayOrigin.z = rayDirection_c.z;
								Ray turnBottomL1Ray = new Ray(rayOrigin, rayDirectionL);
								rayOrigin_c = rayOrigin + rayDirectionL;
								blockOrtoTurnAnticipated = Physics.Raycast(turnBottomL1Ray, GRID_FLOAT, layerCollision);
								if(!blockOrtoTurnAnticipated) {
									Vector3 lRayDirection_c = rayDirection_c + rayDirectionL;
									rayOrigin.x = lRayDirection_c.x;
									rayOrigin.z = lRayDirection_c.z;
									Ray turnBottomL2Ray = new Ray(rayOrigin, -clarkMoveDist);
									blockOrtoTurnAnticipated = Physics.Raycast(turnBottomL2Ray, GRID_FLOAT, layerCollision);
								}
								break;
							case MoveRelativeRotation.ToRight:
								rayOrigin.x = rayDirection_c.x;
								rayOrigin.z = rayDirection_c.z;
								Ray turnBottomR1Ray = new Ray(rayOrigin, rayDirectionR);
								rayOrigin_c = rayOrigin + rayDirectionR;
								blockOrtoTurnAnticipated = Physics.Raycast(turnBottomR1Ray, GRID_FLOAT, layerCollision);
								if(!blockOrtoTurnAnticipated) {
									Vector3 rRayDirection_c = rayDirection_c + rayDirectionR;
									rayOrigin.x = rRayDirection_c.x;
									rayOrigin.z = rRayDirection_c.z;
									Ray turnBottomR2Ray = new Ray(rayOrigin, -clarkMoveDist);
									blockOrtoTurnAnticipated = Physics.Raycast(turnBottomR2Ray, GRID_FLOAT, layerCollision);
								}
								break;
						}
						break;
				}
				// Towel conflicts are checked only after no ray hit. A cell not set by the chosen
				// case stays at (0,1000,0) and is still passed in.
				if(!blockOrtoTurnAnticipated) {
					bool fieldBlocked = controlTowel.checkNPCTowelConflict(rayOrigin_c);
					if(!fieldBlocked) {
						fieldBlocked = controlTowel.checkNPCTowelConflict(rayOrigin_t);
					} 
					if(fieldBlocked){
						blockOrtoTurnAnticipated =  true;
					}
				}
			}
			// Second phase: the quarter turn around Clark's current cell. Each case casts up to
			// three rays covering the cells the held object sweeps through. Example: heading
			// ZNegativ turning clockwise casts left from (x,z), left from (x,z-5), then back from
			// (x-5,z), and records (x-5,z) and (x-5,z-5) for the towel check.
			if(!blockOrtoTurnAnticipated) {
				Vector3 rayOrigin_1 = Vector3.zero;
				Vector3 rayOrigin_2 = Vector3.zero;
				float playerPosX = clarkFigure_trans.position.x;
				float playerPosZ = clarkFigure_trans.position.z;
				switch(turretHeading) {
					case GridDirection.ZNegativ:			
						if(rotationIntention == RotationDirection.Clock) {
							rayOrigin.x = playerPosX;
							rayOrigin.z = playerPosZ;
							Ray turnZnXn1Ray = new Ray(rayOrigin, Vector3.left);
							rayOrigin_1 = rayOrigin + (Vector3.left * GRID_FLOAT);
							blockGridTurnAnticipated = Physics.Raycast(turnZnXn1Ray, GRID_FLOAT, layerCollision);
							if(!blockGridTurnAnticipated) {
								rayOrigin.x = playerPosX;
								rayOrigin.z = playerPosZ - GRID_FLOAT;
								Ray turnZnXn2Ray = new Ray(rayOrigin, Vector3.left);
								rayOrigin_2 = rayOrigin + (Vector3.left * GRID_FLOAT);
								blockGridTurnAnticipated = Physics.Raycast(turnZnXn2Ray, GRID_FLOAT, layerCollision);
							}
							if(!blockGridTurnAnticipated) {
								rayOrigin.x = playerPosX - GRID_FLOAT;
								rayOrigin.z = playerPosZ;
								Ray turnZnXn3Ray = new Ray(rayOrigin, Vector3.back);
								blockGridTurnAnticipated = Physics.Raycast(turnZnXn3Ray, GRID_FLOAT, layerCollision);
							}
						} else if(rotationIntention == RotationDirection.Counterclock) {
							rayOrigin.x = playerPosX;
							rayOrigin.z = playerPosZ;
							Ray turnZnXp1Ray = new Ray(rayOrigin, Vector3.right);
							rayOrigin_1 = rayOrigin + (Vector3.right * GRID_FLOAT);
							blockGridTurnAnticipated = Physics.Raycast(turnZnXp1Ray, GRID_FLOAT, layerCollision);
							if(!blockGridTurnAnticipated) {
								rayOrigin.x = playerPosX;
								rayOrigin.z = playerPosZ - GRID_FLOAT;
								Ray turnZnXp2Ray = new Ray(rayOrigin, Vector3.right);
								rayOrigin_2 = rayOrigin + (Vector3.right * GRID_FLOAT);
								blockGridTurnAnticipated = Physics.Raycast(turnZnXp2Ray, GRID_FLOAT, layerCollision);
							}
							if(!blockGridTurnAnticipated) {
								rayOrigin.x = playerPosX + GRID_FLOAT;
								rayOrigin.z = playerPosZ;
								Ray turnZnXp3Ray = new Ray(rayOrigin, Vector3.back);
								blockGridTurnAnticipated = Physics.Raycast(turnZnXp3Ray, GRID_FLOAT, layerCollision);
							}
						}
						break;
					case GridDirection.XPositiv:
						if(rotationIntention == RotationDirection.Clock) {
							rayOrigin.x = playerPosX;
							rayOrigin.z = playerPosZ;
							Ray turnXpZn1Ray = new Ray(rayOrigin, Vector3.back);
							rayOrigin_1 = rayOrigin + (Vector3.back * GRID_FLOAT);
							blockGridTurnAnticipated = Physics.Raycast(turnXpZn1Ray, GRID_FLOAT, layerCollision);
							if(!blockGridTurnAnticipated) {
								rayOrigin.x = playerPosX + GRID_FLOAT;
								rayOrigin.z = playerPosZ;
								Ray turnXpZn2Ray = new Ray(rayOrigin, Vector3.back);
								rayOrigin_2 = rayOrigin + (Vector3.back * GRID_FLOAT);
								blockGridTurnAnticipated = Physics.Raycast(turnXpZn2Ray, GRID_FLOAT, layerCollision);
							}
							if(!blockGridTurnAnticipated) {
								rayOrigin.x = playerPosX;
								rayOrigin.z = playerPosZ - GRID_FLOAT;
								Ray turnXpZn3Ray = new Ray(rayOrigin, Vector3.right);
								blockGridTurnAnticipated = Physics.Raycast(turnXpZn3Ray, GRID_FLOAT, layerCollision);
							}
						} else if(rotationIntention == RotationDirection.Counterclock) {
							rayOrigin.x = playerPosX;
							rayOrigin.z = playerPosZ;
							Ray turnXpZp1Ray = new Ray(rayOrigin, Vector3.forward);
							rayOrigin_1 = rayOrigin + (Vector3.forward * GRID_FLOAT);
							blockGridTurnAnticipated = Physics.Raycast(turnXpZp1Ray, GRID_FLOAT, layerCollision);
							if(!blockGridTurnAnticipated) {
								rayOrigin.x = playerPosX + GRID_FLOAT;
								rayOrigin.z = playerPosZ;
								Ray turnXpZp2Ray = new Ray(rayOrigin, Vector3.forward);
								rayOrigin_2 = rayOrigin + (Vector3.forward * GRID_FLOAT);
								blockGridTurnAnticipated = Physics.Raycast(turnXpZp2Ray, GRID_FLOAT, layerCollision);
							}
							if(!blockGridTurnAnticipated) {
								rayOrigin.x = playerPosX;
								rayOrigin.z = playerPosZ + GRID_FLOAT;
								Ray turnXpZp3Ray = new Ray(rayOrigin, Vector3.right);
								blockGridTurnAnticipated = Physics.Raycast(turnXpZp3Ray, GRID_FLOAT, layerCollision);
							}
						}
						break;
					case GridDirection.ZPositiv:
						if(rotationIntention == RotationDirection.Clock) {
							rayOrigin.x = playerPosX;
							rayOrigin.z = playerPosZ;
							Ray turnZpXp1Ray = new Ray(rayOrigin, Vector3.right);
							rayOrigin_1 = rayOrigin + (Vector3.right * GRID_FLOAT);
							blockGridTurnAnticipated = Physics.Raycast(turnZpXp1Ray, GRID_FLOAT, layerCollision);
							if(!blockGridTurnAnticipated) {
								rayOrigin.x = playerPosX;
								rayOrigin.z = playerPosZ + GRID_FLOAT;
								Ray turnZpXp2Ray = new Ray(rayOrigin, Vector3.right);
								rayOrigin_2 = rayOrigin + (Vector3.right * GRID_FLOAT);
								blockGridTurnAnticipated = Physics.Raycast(turnZpXp2Ray, GRID_FLOAT, layerCollision);
							}
							if(!blockGridTurnAnticipated) {
								rayOrigin.x = playerPosX + GRID_FLOAT;
								rayOrigin.z = playerPosZ;
								Ray turnZpXp3Ray = new Ray(rayOrigin, Vector3.forward);
								blockGridTurnAnticipated = Physics.Raycast(turnZpXp3Ray, GRID_FLOAT, layerCollision);
							}
						} else if(rotationIntention == RotationDirection.Counterclock) {
							rayOrigin.x = playerPosX;
							rayOrigin.z = playerPosZ;
							Ray turnZpXn1Ray = new Ray(rayOrigin, Vector3.left);
							rayOrigin_1 = rayOrigin + (Vector3.left * GRID_FLOAT);
							blockGridTurnAnticipated = Physics.Raycast(turnZpXn1Ray, GRID_FLOAT, layerCollision);
							if(!blockGridTurnAnticipated) {
								rayOrigin.x = playerPosX;
								rayOrigin.z = playerPosZ + GRID_FLOAT;
								Ray turnZpXn2Ray = new Ray(rayOrigin, Vector3.left);
								rayOrigin_2 = rayOrigin + (Vector3.left * GRID_FLOAT);
								blockGridTurnAnticipated = Physics.Raycast(turnZpXn2Ray, GRID_FLOAT, layerCollision);
							}
							if(!blockGridTurnAnticipated) {
								rayOrigin.x = playerPosX - GRID_FLOAT;
								rayOrigin.z = playerPosZ;
								Ray turnZpXn3Ray = new Ray(rayOrigin, Vector3.forward);
								blockGridTurnAnticipated = Physics.Raycast(turnZpXn3Ray, GRID_FLOAT, layerCollision);
							}
						}
						break;
					case GridDirection.XNegativ:
						if(rotationIntention == RotationDirection.Clock) {
							rayOrigin.x = playerPosX;
							rayOrigin.z = playerPosZ;
							Ray turnXnZp1Ray = new Ray(rayOrigin, Vector3.forward);
							rayOrigin_1 = rayOrigin + (Vector3.forward * GRID_FLOAT);
							blockGridTurnAnticipated = Physics.Raycast(turnXnZp1Ray, GRID_FLOAT, layerCollision);
							if(!blockGridTurnAnticipated) {
								rayOrigin.x = playerPosX - GRID_FLOAT;
								rayOrigin.z = playerPosZ;
								Ray turnXnZp2Ray = new Ray(rayOrigin, Vector3.forward);
								rayOrigin_2 = rayOrigin + (Vector3.forward * GRID_FLOAT);
								blockGridTurnAnticipated = Physics.Raycast(turnXnZp2Ray, GRID_FLOAT, layerCollision);
							}
							if(!blockGridTurnAnticipated) {
								rayOrigin.x = playerPosX;
								rayOrigin.z = playerPosZ + GRID_FLOAT;
								Ray turnXnZp3Ray = new Ray(rayOrigin, Vector3.left);
								blockGridTurnAnticipated = Physics.Raycast(turnXnZp3Ray, GRID_FLOAT, layerCollision);
							}
						} else if(rotationIntention == RotationDirection.Counterclock) {
							rayOrigin.x = playerPosX;
							rayOrigin.z = playerPosZ;
							Ray turnXnZn1Ray = new Ray(rayOrigin, Vector3.back);
							rayOrigin_1 = rayOrigin + (Vector3.back * GRID_FLOAT);
							blockGridTurnAnticipated = Physics.Raycast(turnXnZn1Ray, GRID_FLOAT, layerCollision);
							if(!blockGridTurnAnticipated) {
								rayOrigin.x = playerPosX - GRID_FLOAT;
								rayOrigin.z = playerPosZ;
								Ray turnXnZn2Ray = new Ray(rayOrigin, Vector3.back);
								rayOrigin_2 = rayOrigin + (Vector3.back * GRID_FLOAT);
								blockGridTurnAnticipated = Physics.Raycast(turnXnZn2Ray, GRID_FLOAT, layerCollision);
							}
							if(!blockGridTurnAnticipated) {
								rayOrigin.x = playerPosX;
								rayOrigin.z = playerPosZ - GRID_FLOAT;
								Ray turnXnZn3Ray = new Ray(rayOrigin, Vector3.left);
								blockGridTurnAnticipated = Physics.Raycast(turnXnZn3Ray, GRID_FLOAT, layerCollision);
							}
						}
						break;
					}
				// The towel check uses the two cells recorded by the rays. If the rotation was
				// neither clock nor counterclock, both are still Vector3.zero and are checked as
				// such.
				if(!blockGridTurnAnticipated) {
					bool fieldBlocked = controlTowel.checkNPCTowelConflict(rayOrigin_1);
					if(!fieldBlocked) {
						fieldBlocked = controlTowel.checkNPCTowelConflict(rayOrigin_2);
					} 
					if(fieldBlocked){
						blockGridTurnAnticipated =  true;
					}
				}
			}
			// Queue hands the turn to the running base move; Stop rejects it outright. In both
			// cases turretInAction is cleared so the base is not held up.
			if(blockOrtoTurnAnticipated | blockGridTurnAnticipated) {
				if(walkbaseInAction) { // queue turret action for queued base operation
					colType = CollisionType.Queue;
					turretInAction = false;
				} else { // block turret action outright
					colType = CollisionType.Stop;
					playWarningAudio();
					turretInAction = false;
				}
			}
		}
		return colType;
	}

	/// <summary>
	/// Method checkGrappleMoveBlock
	/// Check if walkbase movement is allowed while grappling with covered fields. Combined turret and base rotations are queued, otherwise stopped.
	/// </summary>
	/// <param name="moveIntent">GridDirection</param>
	/// <returns>CollisionType</returns> Result of collision check
	internal CollisionType checkGrappleMoveBlock(GridDirection moveIntent) {
		// Checks whether a base move while grappling would push the held object, which hangs one
		// cell ahead along the turret heading, into a wall or an NPC towel field. Rays start from
		// the held object's cell. Forward moves cast one ray ahead; sideways moves cast one ray
		// from the object's cell and one from halfway between Clark and the object. A block
		// returns Queue if a turret action is running, else Stop.
		CollisionType colType = CollisionType.None;
		rayOrigin.y = clarkFigure_trans.position.y + COLLISION_HEIGHT;
		if(isGrappling) {
			// Stays true after an unblocked check until finalizeWalkbaseAction is called; a
			// blocked check resets it.
			walkbaseInAction = true;
			GridDirection rayDirection_turret = controlTurret.getTurretHeading();
			GridDirection rayDirection_base = GridDirection.ZPositiv;
			RelativeDirection relativeRayDirection = RelativeDirection.All;
			// Maps the world move into turret space, where the heading is Up. For example, with
			// the turret on XPositiv, a move toward ZPositiv becomes Left.
			switch(rayDirection_turret) {
				case GridDirection.ZPositiv:	// +Z is up in turret space
					rayDirection_base = moveIntent;	// target direction
					switch(rayDirection_base) {
						case GridDirection.ZPositiv:
							relativeRayDirection = RelativeDirection.Up;
							break;
						case GridDirection.XPositiv:
							relativeRayDirection = RelativeDirection.Right;
							break;
						case GridDirection.ZNegativ:
							relativeRayDirection = RelativeDirection.Down;
							break;
						case GridDirection.XNegativ:
							relativeRayDirection = RelativeDirection.Left;
							break;
					}
					break;
				case GridDirection.XPositiv:	// +X is up in turret space
					rayDirection_base = moveIntent;	// target direction
					switch(rayDirection_base) {
						case GridDirection.ZPositiv:
							relativeRayDirection = RelativeDirection.Left;
							break;
						case GridDirection.XPositiv:
							relativeRayDirection = RelativeDirection.Up;
							break;
						case GridDirection.ZNegativ:
							relativeRayDirection = RelativeDirection.Right;
							break;
						case GridDirection.XNegativ:
							relativeRayDirection = RelativeDirection.Down;
							break;
					}
					break;
				case GridDirection.ZNegativ:	// -Z is up in turret space
					rayDirection_base = moveIntent;	// target direction
					switch(rayDirection_base) {
						case GridDirection.ZPositiv:
							relativeRayDirection = RelativeDirection.Down;
							break;
						case GridDirection.XPositiv:
							relativeRayDirection = RelativeDirection.Left;
							break;
						case GridDirection.ZNegativ:
							relativeRayDirection = RelativeDirection.Up;
							break;
						case GridDirection.XNegativ:
							relativeRayDirection = RelativeDirection.Right;
							break;
					}
					break;
				case GridDirection.XNegativ:	// -X is up in turret space
					rayDirection_base = moveIntent;	// target direction
					switch(rayDirection_base) {
						case GridDirection.ZPositiv:
							relativeRayDirection = RelativeDirection.Right;
							break;
						case GridDirection.XPositiv:
							relativeRayDirection = RelativeDirection.Down;
							break;
						case GridDirection.ZNegativ:
							relativeRayDirection = RelativeDirection.Left;
							break;
						case GridDirection.XNegativ:
							relativeRayDirection = RelativeDirection.Up;
							break;
					}
					break;
			}
			bool blockCollision = false;
			bool blockCollisionRight = false;
			bool blockCollisionLeft = false;
			float playerPosX = clarkFigure_trans.position.x;
			float playerPosZ = clarkFigure_trans.position.z;
			Vector3 destination = Vector3.zero;
			// No case handles Down, so a move away from the held object is never ray-blocked here
			// and destination stays at Vector3.zero.
			switch(rayDirection_turret) {
				case GridDirection.ZNegativ:
					switch(relativeRayDirection) {
						case RelativeDirection.Up:
							rayOrigin.x = playerPosX;
							rayOrigin.z = playerPosZ - GRID_FLOAT;
							Ray collisionZnZpRay = new Ray(rayOrigin, Vector3.back);
							destination = rayOrigin + (Vector3.back * GRID_FLOAT);
							blockCollision = Physics.Raycast(collisionZnZpRay, GRID_FLOAT, layerCollision);
							break;
						case RelativeDirection.Right:
							rayOrigin.x = playerPosX;
							rayOrigin.z = playerPosZ - GRID_FLOAT;
							Ray collisionZnXnRay = new Ray(rayOrigin, Vector3.left);
							destination = rayOrigin + (Vector3.left * GRID_FLOAT);
							blockCollisionRight = Physics.Raycast(collisionZnXnRay, GRID_FLOAT, layerCollision);
							if(!blockCollisionRight) {
								rayOrigin.x = playerPosX;
								rayOrigin.z = playerPosZ -GRID_FLOAT / 2;
								Ray collisionZnXnRay2 = new Ray(rayOrigin, Vector3.left);
								blockCollisionRight = Physics.Raycast(collisionZnXnRay2, GRID_FLOAT, layerCollision);
							}
							break;
						case RelativeDirection.Left:
							rayOrigin.x = playerPosX;
							rayOrigin.z = playerPosZ - GRID_FLOAT;
							Ray collisionZnXpRay = new Ray(rayOrigin, Vector3.right);
							destination = rayOrigin + (Vector3.right * GRID_FLOAT);
							blockCollisionLeft = Physics.Raycast(collisionZnXpRay, GRID_FLOAT, layerCollision);
							if(!blockCollisionLeft) {
								rayOrigin.x = playerPosX;
								rayOrigin.z = playerPosZ - (GRID_FLOAT / 2);
								Ray collisionZnXpRay2 = new Ray(rayOrigin, Vector3.right);
								blockCollisionLeft = Physics.Raycast(collisionZnXpRay2, GRID_FLOAT, layerCollision);
							}
							break;
					}
					break;
				case GridDirection.XNegativ:
					switch(relativeRayDirection) {
						case RelativeDirection.Up:
							rayOrigin.x = playerPosX - GRID_FLOAT;
							rayOrigin.z = playerPosZ;
							Ray collisionXnXpRay = new Ray(rayOrigin, Vector3.left);
							destination = rayOrigin + (Vector3.left * GRID_FLOAT);
							blockCollision = Physics.Raycast(collisionXnXpRay, GRID_FLOAT, layerCollision);
							break;
						case RelativeDirection.Right:
							rayOrigin.x = playerPosX - GRID_FLOAT;
							rayOrigin.z = playerPosZ;
							Ray collisionXnZpRay = new Ray(rayOrigin, Vector3.forward);
							destination = rayOrigin + (Vector3.forward * GRID_FLOAT);
							blockCollisionRight = Physics.Raycast(collisionXnZpRay, GRID_FLOAT, layerCollision);
							if(!blockCollisionRight) {
								rayOrigin.x = playerPosX - GRID_FLOAT / 2;
								rayOrigin.z = playerPosZ;
								Ray collisionXnZpRay2 = new Ray(rayOrigin, Vector3.forward);
								blockCollisionRight = Physics.Raycast(collisionXnZpRay2, GRID_FLOAT, layerCollision);
							}
							break;
						case RelativeDirection.Left:
							rayOrigin.x = playerPosX - GRID_FLOAT;
							rayOrigin.z = playerPosZ;
							Ray collisionXnZnRay = new Ray(rayOrigin, Vector3.back);
							destination = rayOrigin + (Vector3.back * GRID_FLOAT);
							blockCollisionLeft = Physics.Raycast(collisionXnZnRay, GRID_FLOAT, layerCollision);
							if(!blockCollisionLeft) {
								rayOrigin.x = playerPosX - (GRID_FLOAT / 2);
								rayOrigin.z = playerPosZ;
								Ray collisionXnZnRay2 = new Ray(rayOrigin, Vector3.back);
								blockCollisionLeft = Physics.Raycast(collisionXnZnRay2, GRID_FLOAT, layerCollision);
							}
							break;
					}
					break;
				case GridDirection.ZPositiv:
					switch(relativeRayDirection) {
						case RelativeDirection.Up:
							rayOrigin.x = playerPosX;
							rayOrigin.z = playerPosZ + GRID_FLOAT;
							Ray collisionZpZpRay = new Ray(rayOrigin, Vector3.forward);
							destination = rayOrigin + (Vector3.forward * GRID_FLOAT);
							blockCollision = Physics.Raycast(collisionZpZpRay, GRID_FLOAT, layerCollision);
							break;
						case RelativeDirection.Right:
							rayOrigin.x = playerPosX;
							rayOrigin.z = playerPosZ + GRID_FLOAT;
							Ray collisionZpXpRay = new Ray(rayOrigin, Vector3.right);
							destination = rayOrigin + (Vector3.right * GRID_FLOAT);
							// Example: Clark at (10,10) with the turret on ZPositiv, moving Right.
							// The first ray goes +X from the object's cell at (10,15), the second
							// from (10,12.5), and destination becomes (15,15).
							blockCollisionRight = Physics.Raycast(collisionZpXpRay, GRID_FLOAT, layerCollision);
							if(!blockCollisionRight) {
								rayOrigin.x = playerPosX;
								rayOrigin.z = playerPosZ + GRID_FLOAT / 2;
								Ray collisionZpXpRay2 = new Ray(rayOrigin, Vector3.right);
								blockCollisionRight = Physics.Raycast(collisionZpXpRay2, GRID_FLOAT, layerCollision);
							}
							break;
						case RelativeDirection.Left:
							rayOrigin.x = playerPosX;
							rayOrigin.z = playerPosZ + GRID_FLOAT;
							Ray collisionZpXnRay = new Ray(rayOrigin, Vector3.left);
							destination = rayOrigin + (Vector3.left * GRID_FLOAT);
							blockCollisionLeft = Physics.Raycast(collisionZpXnRay, GRID_FLOAT, layerCollision);
							if(!blockCollisionLeft) {
								rayOrigin.x = playerPosX;
								rayOrigin.z = playerPosZ + (GRID_FLOAT / 2);
								Ray collisionZpXnRay2 = new Ray(rayOrigin, Vector3.left);
								blockCollisionLeft = Physics.Raycast(collisionZpXnRay2, GRID_FLOAT, layerCollision);
							}
							break;
					}
					break;
				case GridDirection.XPositiv:
					switch(relativeRayDirection) {
						case RelativeDirection.Up:
							rayOrigin.x = playerPosX + GRID_FLOAT;
							rayOrigin.z = playerPosZ;
							Ray collisionXpXpRay = new Ray(rayOrigin, Vector3.right);
							destination = rayOrigin + (Vector3.right * GRID_FLOAT);
							blockCollision = Physics.Raycast(collisionXpXpRay, GRID_FLOAT, layerCollision);
							break;
						case RelativeDirection.Right:
							rayOrigin.x = playerPosX + GRID_FLOAT;
							rayOrigin.z = playerPosZ;
							Ray collisionXpZnRay = new Ray(rayOrigin, Vector3.back);
							destination = rayOrigin + (Vector3.back * GRID_FLOAT);
							blockCollisionRight = Physics.Raycast(collisionXpZnRay, GRID_FLOAT, layerCollision);
							if(!blockCollisionRight) {
								rayOrigin.x = playerPosX + GRID_FLOAT / 2;
								rayOrigin.z = playerPosZ;
								Ray collisionXpZnRay2 = new Ray(rayOrigin, Vector3.back);
								blockCollisionRight = Physics.Raycast(collisionXpZnRay2, GRID_FLOAT, layerCollision);
							}
							break;
						case RelativeDirection.Left:
							rayOrigin.x = playerPosX + GRID_FLOAT;
							rayOrigin.z = playerPosZ;
							Ray collisionXpZpRay = new Ray(rayOrigin, Vector3.forward);
							destination = rayOrigin + (Vector3.forward * GRID_FLOAT);
							blockCollisionLeft = Physics.Raycast(collisionXpZpRay, GRID_FLOAT, layerCollision);
							if(!blockCollisionLeft) {
								rayOrigin.x = playerPosX + (GRID_FLOAT / 2);
								rayOrigin.z = playerPosZ;
								Ray collisionXpZpRay2 = new Ray(rayOrigin, Vector3.forward);
								blockCollisionLeft = Physics.Raycast(collisionXpZpRay2, GRID_FLOAT, layerCollision);
							}
							break;
					}
					break;
			}
			// Check for npc blocks on anticipated movement
			if(!blockCollision && !blockCollisionRight && !blockCollisionLeft) {
				// The towel check runs only when every ray was clear. A towel conflict sets the
				// flag for the move's own direction, so a Down move is not blocked by it.
				bool fieldBlocked = controlTowel.checkNPCTowelConflict(destination);
				if(fieldBlocked) {
					switch(relativeRayDirection) {
						case RelativeDirection.Up:
							blockCollision = true;
							break;
						case RelativeDirection.Right:
							blockCollisionRight = true;
							break;
						case RelativeDirection.Left:
							blockCollisionLeft = true;
							break;
					}
				}
			}
			// Queue defers the move to the running turret action. Stop plays the warning only for
			// sideways blocks, so a blocked forward move stops silently.
			if(blockCollision | blockCollisionRight | blockCollisionLeft) {	
				if(turretInAction) { // queue walkbase action for queued turret operation
					colType = CollisionType.Queue;
					walkbaseInAction = false;
				} else { // block base action outright
					colType = CollisionType.Stop;
					if(blockCollisionRight | blockCollisionLeft) {
						playWarningAudio();
					}
					walkbaseInAction = false;
				}
			}
		}
		return colType;
	}

	/// <summary>
	/// Method grapple
	/// Choose command for current grapple mode.
	/// </summary>
	internal void grapple() {
		// grabType is set by checkGrappleReach as a side effect, and releaseGrapple later relies
		// on it.
		GrappableType grappleType = checkGrappleReach();
		if(grappleType != GrappableType.none) {
			isGrappling = true;
			controlTowel.setBoxBlockTowel(true);
			grappleBeam_glow.enabled = true;
			if(audioGrappleDown.isPlaying) {
				audioGrappleDown.Stop();
			}
			audioGrappleUp.Play();
			// Box and clara are both held through box_lift and its parent. The parent's
			// ItemBoxDamageTrigger, when present, is told it is grappled.
			if(grappleType == GrappableType.box | grappleType == GrappableType.clara) {
				boxControl = box_lift.parent.GetComponent<ItemBoxDamageTrigger>();
				if(boxControl != null) {
					boxControl.setGrappled(true);
				}
				if(grappleType == GrappableType.box) {
					box_lift.position = new Vector3(box_lift.position.x, grappleLiftY, box_lift.position.z);
				} else {
					box_lift.position = new Vector3(box_lift.position.x, 0.9f, box_lift.position.z);
				}
				box_move = box_lift.parent;
				// Parenting the box under the turret transform makes it follow every turret
				// rotation and base move until release.
				box_move.parent = clarkTurret_trans;
			} else if (grappleType == GrappableType.drone) {
				drone_lift = drone_grab.parent;
				drone_move = drone_lift.parent;
				drone_zero = drone_move.parent;
				// The drone is held through the parents of the hit collider, and its brain is
				// expected on drone_zero; no null check is made here.
				droneBrainControl = drone_zero.GetComponent<NPCDroneControlBrain>();
				droneBrainControl.setGrappled(true, false);
				grappledDroneMode = droneBrainControl.droneMode;
				if(grappledDroneMode != DroneMode.Inactive) {
					droneBrainControl.alignTurret(controlTurret.getTurretHeading());
				}
				drone_move.parent = clarkTurret_trans;
				// The grab collider stays off while the drone is carried, and releaseGrapple
				// switches it back on.
				drone_grab.collider.enabled = false;
				// The move transform is placed below the snap point at Clark's height, and the
				// lift transform at the snap point itself.
				drone_move.position = new Vector3(grappleSnapPoint.position.x, clarkFigure_trans.position.y, grappleSnapPoint.position.z);
				drone_lift.position = grappleSnapPoint.position;
			}
		}
	}

	/// <summary>
	/// Method releaseGrapple
	/// </summary>
	/// <param name="downByKill">Flag if grapple was released by an enemy kill.</param>
	internal void releaseGrapple(bool downByKill) {
		// While the clara object is held, every release request, including beam cuts and kills,
		// returns without changing anything.
		if(!claraReleaseBlock) { // blocks grapple down until clara allows release
			isGrappling = false;
			controlTowel.setBoxBlockTowel(false);
			grappleBeam_glow.enabled = false;
			if(audioGrappleUp.isPlaying) {
				audioGrappleUp.Stop();
			}
			audioGrappleDown.Play();
			if(grabType == GrappableType.box) {
				if(boxControl != null) {
					boxControl.setGrappled(false);
					boxControl = null;
				}
				// The box goes back under the shared boxes parent and is lowered to boxZeroY, and
				// its references are cleared for the next grab.
				box_move.parent = boxes_zerospace;
				box_lift.position = new Vector3(box_lift.position.x, boxZeroY, box_lift.position.z);
				box_move = null;
				box_lift = null;
			} 
			if(grabType == GrappableType.drone) {
				drone_grab.collider.enabled = true;
				drone_move.parent = drone_zero;
				// Snaps the drone to the nearest whole-unit x and z and puts it on the floor at y
				// = 0. Example: x = 14.9998 becomes 15. Convert.ToInt32 rounds halves to even, so
				// 12.5 becomes 12.
				int moveX = System.Convert.ToInt32(drone_move.position.x);
				int moveZ = System.Convert.ToInt32(drone_move.position.z);
				drone_move.position = new Vector3(moveX, 0, moveZ);
				drone_lift.position = drone_move.position;
				if(grappledDroneMode != DroneMode.Inactive) {
					droneBrainControl.adjustTurret();
				}
				// downByKill is passed on to the drone brain, telling it whether the release came
				// from an enemy kill.
				droneBrainControl.setGrappled(false, downByKill);
				drone_grab = null;
				drone_lift = null;
				drone_move = null;
				drone_zero = null;
				droneBrainControl = null;
			}
			// grabType returns to none on every release that is not held back.
			grabType = GrappableType.none;
			// The brain's grapple gap timer is started only while Common.grappleGap is false.
			if(!Common.grappleGap) {
				controlBrain.grappleSetGapTimer();
			}
		}
	}
#endregion Service methods

#region Helper methods
	/// <summary>
	/// Method checkGrappleReach
	/// Cast rays over grid to turret heading, if collectable found return type and adjust according Transforms.
	/// </summary>
	/// <returns>GrappableType</returns> Type of grappable found
	private GrappableType checkGrappleReach() {
		// Resetting first means a miss, or a hit on the narrative layer, leaves grabType at none.
		grabType = GrappableType.none;
		bool grabInReach = false;
		rayOrigin.x = clarkFigure_trans.position.x;
		rayOrigin.z = clarkFigure_trans.position.z;
		rayOrigin.y = clarkFigure_trans.position.y + COLLISION_HEIGHT;
		Ray grapplingRay;
		RaycastHit grapplingHit = default(RaycastHit);
		switch(controlTurret.getTurretHeading()) {
			case GridDirection.ZPositiv:
				grapplingRay = new Ray(rayOrigin, Vector3.forward);
				// Reach is 1.4 cells (7 units) from Clark along the turret heading, enough to hit
				// an object centred in the adjacent cell 5 units away.
				grabInReach = Physics.Raycast(grapplingRay, out grapplingHit, GRID_FLOAT * 1.4f, layerGrappable);
				break;
			case GridDirection.XPositiv:
				grapplingRay = new Ray(rayOrigin, Vector3.right);
				grabInReach = Physics.Raycast(grapplingRay, out grapplingHit, GRID_FLOAT * 1.4f, layerGrappable);
				break;
			case GridDirection.ZNegativ:
				grapplingRay = new Ray(rayOrigin, Vector3.back);
				grabInReach = Physics.Raycast(grapplingRay, out grapplingHit, GRID_FLOAT * 1.4f, layerGrappable);
				break;
			case GridDirection.XNegativ:
				grapplingRay = new Ray(rayOrigin, Vector3.left);
				grabInReach = Physics.Raycast(grapplingRay, out grapplingHit, GRID_FLOAT * 1.4f, layerGrappable);
				break;
		}
		if(grabInReach) {
			GameObject target = grapplingHit.collider.gameObject;
			// The held transform is the hit collider's own transform; for the drone, grapple
			// climbs its parents from here.
			if(target.layer == 9) { // box case
				grabType = GrappableType.box;
				box_lift = grapplingHit.collider.transform;
			} else if(target.layer == 18) { // drone case
				grabType = GrappableType.drone;
				drone_grab = grapplingHit.collider.transform;
			} else if(target.layer == 29) { // clara plexi
				grabType = GrappableType.clara;
				box_lift = grapplingHit.collider.transform;
				// Setting this makes releaseGrapple ignore every call while the clara object is
				// held.
				claraReleaseBlock = true;
			} else if (target.layer == 25) { // plexi object
				// Objects on this layer are not picked up; their NarrativeTimeline is triggered
				// and the grapple stays off.
				NarrativeTimeline timeline = target.GetComponent<NarrativeTimeline>();
				timeline.interactWithClark();
			}
		}
		return grabType;
	}

	/// <summary>
	/// Method playWarningAudio
	/// Play tagged audio exclusively, start blocking timer.
	/// </summary>
	private void playWarningAudio() {
		// Plays the warning only when it is not already blocked, and asks the brain's timer to
		// call unflagAudioBlock with a duration of 1f, so repeated collisions do not restart the
		// sound.
		if(!isPlayingAudio) {
			audioCollisionWarning.Play();
			isPlayingAudio = true;
			controlBrain.grappleSetAudioTimer(unflagAudioBlock, 1f);
		}
	}

	/// <summary>
	/// Method unflagAudioBlock
	/// Unflag warning audio block.
	/// </summary>
	internal void unflagAudioBlock() {
		// Timer callback given to the brain by playWarningAudio; it lets the next warning play.
		isPlayingAudio = false;
	}
#endregion Helper methods
}
