using UnityEngine;

//
//maners the movement pattern of the base directly via switching of animations
///

class NPCCraneControlBase {

    /// <summary>
    /// Length of one grid step in world units; it is also the reach of the obstacle ray. Example:
    /// from x = 10, one XPositiv step targets x = 15.
    /// </summary>
    private const int GRID_INT = 5; // base grid step size
    private const float COLLISION_HEIGHT = 0.7f; // height for the collision detection ray
	private GridDirection moveIntention = GridDirection.None;
	private bool isStopped = true;
	private NPCCraneControlAnimation animControl;
	private NPCCraneControlTurret turretControl;
    private Transform crane_trans, base_trans, towel_trans;
	private float moveSpeed;
	private LayerMask layerCollision = Common.layerGeneralMoveCollision; // bus collision mask plus giant crane mask
	private float xBase, zBase, xDest, zDest, xStart, zStart;
	private GridDirection baseDirection;
	private bool isMoving, isWaiting;
	private GenericCallback narrativeCallback = null;


	public NPCCraneControlBase (float baseMoveSpeed) {

		moveSpeed = baseMoveSpeed;

	}

	// machine vars and initial values
	// called by heart
	//
	public void setUp(NPCCraneControlHeart heartControl, NPCCraneSaveData saveData) {

        animControl = heartControl.animationControl;
		turretControl = heartControl.turretControl;
        crane_trans = heartControl.crane_trans;
        base_trans = heartControl.base_trans;
		towel_trans = heartControl.towel_trans;

		// set move direction
		// base_trans must point in the move start direction already

		float rotation = base_trans.rotation.eulerAngles.y;

        // eulerAngles.y lies in [0, 360), so each quarter is centred on an axis. Example: 100°
        // gives XPositiv, and both 20° and 340° give ZPositiv.
        if (rotation >= 45 && rotation < 135) {
            baseDirection = GridDirection.XPositiv;
        } else if (rotation >= 135 && rotation < 225) {
            baseDirection = GridDirection.ZNegativ;
        } else if (rotation >= 225 && rotation < 315) {
            baseDirection = GridDirection.XNegativ;
        } else {
            baseDirection = GridDirection.ZPositiv;
        }

		// set initial independent respawn vars and values

		saveData.craneRespawnPosition = crane_trans.position;
		// The respawn snapshot is written even when a saved file is loaded, so respawn data always
		// exists after setUp.
		saveData.baseRespawnDirection = baseDirection;

		// When a save is loaded the grid vars are not set here; they stay at their defaults until
		// restoreSavedState calls initialize.
		if (!Common.savedFileLoad) {
			initialize();
		}

	}

	// set and update all grid destination machine vars (depend on crane_trans values)
	//
	private void initialize() {

		xBase = crane_trans.position.x;
		zBase = crane_trans.position.z;

		// set base steering vars

		xDest = xBase;
		zDest = zBase;
		xStart = xBase;
		zStart = zBase;

	}

	//reset the brain or due to respawn
	//called from heart
	//
	public void restoreSavedState(NPCCraneSaveData saveData) {
		
		// this function is also called when a wheel is run down by the player - in this case we have to reset brain control vars, too
		moveIntention = GridDirection.None;
		isStopped = true;

		// reset base and towel pose
		// ! the pose is independend from the mode, so it is controlled directly !

		isMoving = false;
		isWaiting = false;

		// reset  narrativeCallback
		narrativeCallback = null;

		// crane reset
		// get stored vars
		crane_trans.position = saveData.craneRespawnPosition;
		// The towel starts on the crane's own cell, so no step is pre-announced after a respawn.
		towel_trans.position = crane_trans.position;
		// turn towel to move direction
		Quaternion baseRotation = Quaternion.identity;

		baseDirection = saveData.baseRespawnDirection;

		// ZPositiv has no case because identity (0°) already faces +Z; None also leaves identity.
		switch (baseDirection) {
		case GridDirection.XPositiv:
			baseRotation.eulerAngles = new Vector3 (0, 90, 0);
			break;
		case GridDirection.ZNegativ:
			baseRotation.eulerAngles = new Vector3 (0, 180, 0);
			break;
		case GridDirection.XNegativ:
			baseRotation.eulerAngles = new Vector3 (0, 270, 0);
			break;
		}

		// initialize reads crane_trans.position, so the position must be restored above before it
		// runs.
		base_trans.rotation = baseRotation;

		// recalls initialize to update the base move machine vars (grid start and destination)
		// pose must be set first, or update does not work properly
		initialize();

	}

	// save changed state for future respawn
	//
	public void saveCurrentState(NPCCraneSaveData saveData) {

		// The destination is stored rather than the live position, so a crane caught mid-step
		// respawns on the cell it was heading to.
		saveData.craneRespawnPosition = new Vector3(xDest, crane_trans.position.y, zDest);
		saveData.baseRespawnDirection = baseDirection;

	}

    //stop under circumstance
    //
    internal void stopWalking() {
        // The guard sends the stop animation only once per stop, not every frame.
        if (!isStopped) {
            animControl.adjustWalkAnimation(RelativeHeadDirection.None, false);
            isStopped = true;
        }
    }

    // turn the base to new direction
    // setting must be done before further walking, or movement will no correspond to pose
    // its the job of the brain control to take care for that
    internal void alignBaseToTurret(GridDirection turretDirection) {

		Quaternion deltaBaseRotation = Quaternion.identity;
		
		switch (turretDirection) {
		case GridDirection.XPositiv:
			deltaBaseRotation.eulerAngles = new Vector3 (0, 90, 0);
			break;
		case GridDirection.ZNegativ:
			deltaBaseRotation.eulerAngles = new Vector3 (0, 180, 0);
			break;
		case GridDirection.XNegativ:
			deltaBaseRotation.eulerAngles = new Vector3 (0, 270, 0);
			break;
		}

		// This replaces the rotation outright; it is not added to the current one.
		base_trans.rotation = deltaBaseRotation;

		// update move direction pose info

		baseDirection = turretDirection;

	}

	// walk a grid step
	//	Randomized: direction is wished head direction: switch to move direction
	//	Narrated: new display direction is intended (only of intended)
	//
    internal bool walk(NPCMode mode, GridDirection narratedDirection) {
        bool appliedMove = false;
        // A new step is only considered after the previous one has arrived; isMoving stays true
        // for the whole step.
        if (!isMoving) {
            if (!isWaiting) { // persist waiting until aligned + move was possible
                switch (mode) {
                    case NPCMode.Randomized:
                        if ((moveIntention != GridDirection.None) && turretControl.alignTurretToWalk(moveIntention)) {
                            isWaiting = true;
                        }
                        break;
                    case NPCMode.Narrated:
                        moveIntention = narratedDirection;
                        break;
                }
            }
            // The non-short-circuit | always calls getTurretStatus. A waiting crane starts only
            // once that returns false, and nothing starts if an obstacle lies within one grid
            // step.
            if ((!isWaiting | !turretControl.getTurretStatus()) && moveIntention != GridDirection.None && !checkNearCollision(moveIntention)) {
                // start move
                setGridDestination(moveIntention);
                // The animation is chosen relative to the current base facing, because the base is
                // not turned for the step.
                animControl.adjustWalkAnimation(calcAnimationDirection(moveIntention, baseDirection), false);
                isMoving = true;
                isWaiting = false; // i.e. !isWaiting | !turretStatus == false
                isStopped = false;
                appliedMove = true; // i.e. move started
            }
        }

        // This also runs on the frame the step starts, so movement begins without a frame's delay.
        if (isMoving) {
            // translate base position
            translateBasePosition(moveIntention);
        } else if (!isStopped) {
            animControl.adjustWalkAnimation(RelativeHeadDirection.None, false);
            isStopped = true;
        }
        // Returns true only on the frame a step begins, so callers can attach a callback exactly
        // once per step.
        return appliedMove; // applied move as s result from intention, else do nothing
    }

    // set callback for restore idle, called from brain
    //
    internal void setNarrativeCallback(GenericCallback callback) {

        // The first callback wins; later ones are ignored until clearNarrativeCallback.
        if (narrativeCallback == null) {
            narrativeCallback = callback;
        }

    }

	// clear callback for restore idle, called from brain
	//
	internal void clearNarrativeCallback() {

		narrativeCallback = null;

	}

	//calculate animation relative direction from move and screen direction
	//
	private RelativeHeadDirection calcAnimationDirection(GridDirection moveDirection, GridDirection baseOrientation) {

		var animationHeadDirection = RelativeHeadDirection.None;

		// Maps world move direction to body-relative direction. Example: base facing XPositiv,
		// moving ZNegativ gives Right. None on either side gives None.
		switch (baseOrientation) {
		// orientation forward
			case GridDirection.ZPositiv:
				switch(moveDirection) {
					case GridDirection.ZPositiv:
						animationHeadDirection = RelativeHeadDirection.Forward;
						break;
					case GridDirection.XPositiv:
						animationHeadDirection = RelativeHeadDirection.Right;
						break;
					case GridDirection.ZNegativ:
						animationHeadDirection = RelativeHeadDirection.Back;
						break;
					case GridDirection.XNegativ:
						animationHeadDirection = RelativeHeadDirection.Left;
						break;
				}
				break;
		// orientation right
			case GridDirection.XPositiv:
				switch(moveDirection) {
					case GridDirection.ZPositiv:
						animationHeadDirection = RelativeHeadDirection.Left;
						break;
					case GridDirection.XPositiv:
						animationHeadDirection = RelativeHeadDirection.Forward;
						break;
					case GridDirection.ZNegativ:
						animationHeadDirection = RelativeHeadDirection.Right;
						break;
					case GridDirection.XNegativ:
						animationHeadDirection = RelativeHeadDirection.Back;
						break;
				}
				break;
		// orientation back
			case GridDirection.ZNegativ:
				switch(moveDirection) {
					case GridDirection.ZPositiv:
						animationHeadDirection = RelativeHeadDirection.Back;
						break;
					case GridDirection.XPositiv:
						animationHeadDirection = RelativeHeadDirection.Left;
						break;
					case GridDirection.ZNegativ:
						animationHeadDirection = RelativeHeadDirection.Forward;
						break;
					case GridDirection.XNegativ:
						animationHeadDirection = RelativeHeadDirection.Right;
						break;
				}
				break;	
		// orientation left
			case GridDirection.XNegativ:
				switch(moveDirection) {
					case GridDirection.ZPositiv:
						animationHeadDirection = RelativeHeadDirection.Right;
						break;
					case GridDirection.XPositiv:
						animationHeadDirection = RelativeHeadDirection.Back;
						break;
					case GridDirection.ZNegativ:
						animationHeadDirection = RelativeHeadDirection.Left;
						break;
					case GridDirection.XNegativ:
						animationHeadDirection = RelativeHeadDirection.Forward;
						break;
				}
				break;		
		}

		return animationHeadDirection;
	}

	//calculate destination in one direction regarding the grid (int(x.05) values)
	//
	private void setGridDestination(GridDirection moveDirection) {

        isMoving = true;
        // The destination is built from the stored start, not the live position, so float drift
        // does not add up across steps. The start moves to the destination at once. Example:
        // zStart 20 with ZNegativ gives zDest 15 and zStart 15.
        switch (moveDirection) {
            case GridDirection.ZNegativ:
                zDest = zStart - GRID_INT;
                xDest = xStart;
                zStart = zDest;
                break;
            case GridDirection.ZPositiv:
                zDest = zStart + GRID_INT;
                xDest = xStart;
                zStart = zDest;
                break;
            case GridDirection.XNegativ:
                xDest = xStart - GRID_INT;
                zDest = zStart;
                xStart = xDest;
                break;
            case GridDirection.XPositiv:
                xDest = xStart + GRID_INT;
                zDest = zStart;
                xStart = xDest;
                break;
        }

        // towel task to move first is fake by setting it one step ahead
        // towel anim is force oriented and therefore room for moving base is needed
        towel_trans.position = new Vector3(xDest, 0.0f, zDest);

    }

	private bool checkNearCollision(GridDirection moveIntention) {
	// check for obstacles near the intended direction and stop if near
	
		bool isNear = false;
		// While grappling, every direction counts as blocked, so no step starts.
		if (Common.grappleGap) {
			// skip collision detection and treat as blocked when using the grapple
			isNear = true;
		} else {

			Ray cBeam;
			// The ray uses a fixed height rather than the crane's y, which is always forced to 0
			// while walking.
			Vector3 cVector = new Vector3 (crane_trans.position.x, COLLISION_HEIGHT, crane_trans.position.z);

			switch (moveIntention) {
			case GridDirection.ZPositiv:
				cBeam = new Ray (cVector, Vector3.forward);
				break;
			case GridDirection.ZNegativ:
				cBeam = new Ray (cVector, Vector3.back);
				break;
			case GridDirection.XPositiv:
				cBeam = new Ray (cVector, Vector3.right);
				break;
			case GridDirection.XNegativ:
				cBeam = new Ray (cVector, Vector3.left);
				break;
			// walk never passes None here, so this case only keeps cBeam assigned.
			default:
				cBeam = new Ray (cVector, Vector3.forward);
				break;
			}

			// Only obstacles within one grid step (5 units) block the move.
			isNear = Physics.Raycast (cBeam, GRID_INT, layerCollision); // without mask we retrieve giant crane instead of bus - accelerated by a used mask

		}
		return isNear;
	}

	// update the position but not the giant crane
	// height and turning is only visual effect, that is realised by top view only
	//
	private void translateBasePosition(GridDirection moveDirection) {
		
		// Each frame adds moveSpeed * deltaTime. Example: speed 10 at 0.02 s is 0.2 per frame, so
		// about 25 frames per step.
		switch(moveDirection) {
			case GridDirection.ZPositiv:
				crane_trans.position = new Vector3(crane_trans.position.x, 
				                                   0.0f,
				                                   crane_trans.position.z + 
				                                   moveSpeed * Time.deltaTime);
				// check if grid destination is reached
				if(crane_trans.position.z > zDest) {
					crane_trans.position = new Vector3(xDest, 0.0f, zDest);
					setGridArrival();
				}
				break;
			case GridDirection.ZNegativ:
				crane_trans.position = new Vector3(crane_trans.position.x,
				                                   0.0f,
				                                   crane_trans.position.z - 
				                                   moveSpeed * Time.deltaTime); 
				if(crane_trans.position.z < zDest) {
					crane_trans.position = new Vector3(xDest, 0.0f, zDest);
					setGridArrival();
				}
				break;
			case GridDirection.XNegativ:
				crane_trans.position = new Vector3(crane_trans.position.x - 
				                                   moveSpeed * Time.deltaTime,
				                                   0.0f,
				                                   crane_trans.position.z);
				if(crane_trans.position.x < xDest) {
					crane_trans.position = new Vector3(xDest, 0.0f, zDest);
					setGridArrival();
				}
				break;
			case GridDirection.XPositiv:
				crane_trans.position = new Vector3(crane_trans.position.x  + 
				                                   moveSpeed * Time.deltaTime,
				                                   0.0f,
				                                   crane_trans.position.z);
				if(crane_trans.position.x > xDest) {
					crane_trans.position = new Vector3(xDest, 0.0f, zDest);
					setGridArrival();
				}
				break;
		}
	}

	/// <summary>
	/// Base and start are re-synced from the snapped position, so the next step begins exactly on
	/// the grid.
	/// </summary>
	private void setGridArrival() {
	// function is called when grid arrival is detected
	
		// set new start position for relative steering
		xBase = crane_trans.position.x;
		zBase = crane_trans.position.z;
		xStart = xBase;
		zStart = zBase;
		
		// move complete, set state
		moveIntention = GridDirection.None;
		// State is reset before the callback, so the callback can already start the next step.
		isMoving = false;

        // The callback is not cleared here; it fires again on every later arrival until
        // clearNarrativeCallback.
        if (narrativeCallback != null) {
            narrativeCallback();
        }

    }
}
