using UnityEngine;

/// <summary>
/// Some micro level decision making and patterns like entering docks, invincible spawing phases.
/// 
/// - exchanged pattern reference to modular heart component (NPCDroneControlHeart.cs)
/// 
/// </summary>
public class NPCDroneControlBrain : PatternDroneControlBrain
{
	private const int decisionBufferFrames = 4;
    public Renderer dockRingGlow_glow;		// only visual, indicator lights if drone IS changeable
    private Collider grabCollider;
	
	// Reference to other controller modules
	private NPCDroneControlTurret turretControl;
	private NPCDroneControlAnimation animControl;
	private SwitchableDroneRepair connectedRepairStation;
	private SwitchDroneSocket connectedSocket;
	private bool initialDock;
	private int decisionBuffer = 4;
	private bool fastAnimPlay = true;
	

	public override void setUp(NPCDroneControlHeart heartControl)
	{
		grabCollider = heartControl.droneGrab_collider.collider;
		
		turretControl = heartControl.turretControl;
		animControl = heartControl.animControl;
		
		base.setUp(heartControl);
	}

	protected override void initialize(bool isLevelStart)
	{
		initializedDirection = false;
		guidedDirection = GridDirection.None;
        
		decisionBuffer = 4;
		
		if(saveState.isStartingNarrated) {
			behaviour = DroneBehaviour.Narrated;
		}
		// Narration is cached only at level start, so respawns do not replay it.
		cachedBehaviour = isLevelStart && saveState.isStartingNarrated ? DroneBehaviour.Narrated : DroneBehaviour.None;
		
		// Order of precedence: mission target state first, then the secondary respawn (never at
		// level start), then the initial state.
		if(saveState.isMissionTarget) {
			droneMode = saveState.respawnDroneMode;
			droneColor = saveState.respawnProgramColor;
		}
		else if(!isLevelStart && saveState.usesSecondaryRespawn) {
			droneMode = saveState.secondaryDroneMode;
			droneColor = saveState.secondaryProgramColor;
		}
		else {
			droneMode = saveState.initialDroneMode;
			droneColor = saveState.initialProgramColor;
		}
		
		
		// Setup base direction
		GridDirection startDirection = NPCProcedures.getDirectionFromAngle(baseTrans.eulerAngles.y);
		baseControl.setBaseDirection(startDirection);
		
		
		
		// MODE INITIALIZATION: May be any enum value
		// ------------------------------------------
		switch(droneMode) {
			case DroneMode.Broken:
                initialDock = false;
                grabCollider.enabled = true;		
				towelCollider.enabled = false;		// has to be off to prevent optical artifacts while having no rigidbody
				dockRingGlow_glow.enabled = false;
				brainGlow_glow.enabled = false;
				animControl.setBrokenAnimation(DroneAnimPhase.brokenOnGround, fastAnimPlay);
				break;
			case DroneMode.Docked:
                initialDock = true;
                grabCollider.enabled = false;
				towelCollider.enabled = false;
				dockRingGlow_glow.enabled = true;
				brainGlow_glow.enabled = false;
				animControl.setDockingAnimation(false, fastAnimPlay, false);
				break;
			case DroneMode.Program:
                initialDock = false;
                grabCollider.enabled = true;
				towelCollider.enabled = true;
				dockRingGlow_glow.enabled = false;
				brainGlow_glow.enabled = true;
				switch(droneColor) {
					case DroneColor.GuideColorA:
						brainGlow_glow.material = brainGlowMaterialA;
						break;
					case DroneColor.GuideColorB:
						brainGlow_glow.material = brainGlowMaterialB;
						break;
					case DroneColor.GuideColorC:
						brainGlow_glow.material = brainGlowMaterialC;
						break;
					case DroneColor.None:
						brainGlow_glow.enabled = false;
						break;
				}
				animControl.adjustWalkAnimation(RelativeHeadDirection.None, fastAnimPlay);
				break;
			case DroneMode.Free:
                initialDock = false;
                grabCollider.enabled = true;
				towelCollider.enabled = true;
				dockRingGlow_glow.enabled = false;
				brainGlow_glow.enabled = false;
				animControl.adjustWalkAnimation(RelativeHeadDirection.None, fastAnimPlay);
				break;
			case DroneMode.Pause:
                initialDock = false;
                grabCollider.enabled = true;
				towelCollider.enabled = true;
				dockRingGlow_glow.enabled = false;
				brainGlow_glow.enabled = false;
				animControl.adjustWalkAnimation(RelativeHeadDirection.None, fastAnimPlay);
				break;
		}
		// Fast animation playback applies only to this initial pass. completeRespawn turns it back
		// on for the next one.
		fastAnimPlay = false;
        
        // BEHAVIOUR INITIALIZATION [after mode]: Comes after droneMode because tis behaviour may depend on it
        // -----------------------------------
        if(droneMode == DroneMode.Docked) {
            behaviour = DroneBehaviour.Screwing;
        }
        else if(droneMode != DroneMode.Pause) {
            StartCoroutine(unPauseTimer());
        }
	}

	public override void removeFromScene()
	{
        // Make sure animation & model is reverted from collateral (especially ones crushed on stompers)
		animControl.reset();
		
		// This 'base' equals the control brain - so this method can't be moved into the heart component.
		base.removeFromScene();
	}


	public override void repositionRespawnPoint (Vector3 pos, GridDirection respawnHeading, bool missionGate)
	{
		if(missionGate) {
			saveState.isMissionTarget = true;
			damageControl.resetTrigger(true);
		}
		base.repositionRespawnPoint (pos, respawnHeading, missionGate);
	}
	
	protected override void completeRespawn ()
	{
		animControl.reset();
		// Lets the next initialize snap animations instead of blending them.
		fastAnimPlay = true;
		
		// Reset saved change mode trigger handles
		if(connectedProgrammer != null) {
			connectedProgrammer.resetTrigger();
			connectedProgrammer = null;
		}
		if(connectedRepairStation != null) {
			connectedRepairStation.resetTrigger();
			connectedRepairStation = null;
		}
		if(connectedSocket != null) {
			connectedSocket.resetTrigger();
			connectedSocket = null;
		}
		
		damageControl.resetTrigger(true);
		
		if(saveState.isMissionTarget) {
			baseControl.adjustRespawn(saveState.respawnPosition, saveState.respawnRotation);
		}
		else if(saveState.usesSecondaryRespawn) {
			baseControl.adjustRespawn(respawnTrans.position, respawnTrans.rotation);
		}
		else {
			baseControl.adjustRespawn(saveState.initialPosition, saveState.initialRotation);
		}
	}
	
	
	public override void setDroneMode(DroneMode mode) 
	{
		droneMode = mode;
		
		switch(mode) {
			case DroneMode.Docked:
				// Only set redirection if docking status is currently not active
				if(behaviour != DroneBehaviour.Screwing) {
					behaviour = DroneBehaviour.Screwing;
					grabCollider.enabled = false;
					animControl.setDockingAnimation(false, fastAnimPlay, false);	// initial animation goes backwards!
				}
                else {
                    // initialDock is consumed once. The first Docked request after a docked start
                    // does not replay the docking animation that initialize already started.
                    if(!initialDock) {
                        animControl.setDockingAnimation(false, fastAnimPlay, false);	// initial animation goes backwards!
                    }
                    else {
                       initialDock = false;
                    }
                }
				break;
			case DroneMode.Broken:
				behaviour = DroneBehaviour.None;
				animControl.setBrokenAnimation(DroneAnimPhase.brokenOnGround, fastAnimPlay);
				break;
			case DroneMode.Repairing:
				behaviour = DroneBehaviour.None;
				animControl.setBrokenAnimation(DroneAnimPhase.repairing, fastAnimPlay);
				break;
			case DroneMode.Pause:
				behaviour = DroneBehaviour.Pausing;
				animControl.adjustWalkAnimation(RelativeHeadDirection.None, fastAnimPlay);
				break;
			case DroneMode.Program:
				brainGlow_glow.renderer.enabled = true;
				break;
		}
		// The brain glow stays on only in Program mode.
		if(mode != DroneMode.Program) {
			brainGlow_glow.renderer.enabled = false;
		}
	}
	
	
	/// <summary>
	/// Use distinction between backward-docking (targeting broken station) and regular docking.
	/// </summary>
	/// <param name='docking'>
	/// Docking indicates the state towards the station: True equals changing with program and false with reverse.
	/// </param>
	internal void setDocking(bool docking)
	{
		// While releasing the grapple or pausing, the request is only stored in cachedBehaviour.
		// When releasing, it is applied once decisionBuffer reaches 0.
		if(droneMode != DroneMode.Docked) {
			// Re-enabling the cancelled screw process is not possible in this edition.
			if(behaviour == DroneBehaviour.ReleasingGrapple
			 || behaviour == DroneBehaviour.Pausing) {
			 	if(docking) {
					cachedBehaviour = DroneBehaviour.Docking;
			 	}
			 	else {
					cachedBehaviour = DroneBehaviour.None;
			 	}
			}
			else if(docking) {
				behaviour = DroneBehaviour.Docking;
			}
			else {
				behaviour = DroneBehaviour.None;
			}
		}
		else if(!docking) {
			// Only set redirection if docking status is currently not active
			if(behaviour != DroneBehaviour.Screwing) {
				behaviour = DroneBehaviour.Screwing;
				dockRingGlow_glow.enabled = false;
				animControl.setDockingAnimation(true, fastAnimPlay, false);	// initial animation goes backwards!
			}
			else {
				animControl.setDockingAnimation(true, fastAnimPlay, true);
			}
		}
	}
	
	// trigger: DroneInteractionObject OnDroneLooseDock via 'connectSocket()'
	internal void finishScrewProcess(bool screwOut)
	{
		// connectedSocket must have been set through setConnectedSocket before a screw-in
		// finishes.
		if(behaviour == DroneBehaviour.Screwing && !screwOut) {
			connectedSocket.connectSocket(true);
			dockRingGlow_glow.enabled = true;
		}
		else {
			setDroneMode(DroneMode.Free);
			grabCollider.enabled = true;
		}
		behaviour = DroneBehaviour.None;
	}

	public void setConnectedRapairStation(SwitchableDroneRepair repairStation)
	{
		connectedRepairStation = repairStation;
	}
	
	public void setConnectedSocket(SwitchDroneSocket socket)
	{
		connectedSocket = socket;
	}

	/// <summary>
	/// Controls the grapple event when drone is lifted, holded an thrown.
    /// 
    /// In the pattern this state is overrideable by Update method but as this componemnt is mixed with docking logic the
    /// Update override carefully depends on its context.
	/// </summary>
	/// <param name='grappleUp'>
	/// Grapple up.
	/// </param>
	/// <param name='downByKill'>
	/// Down by kill.
	/// </param>
	internal void setGrappled(bool grappleUp, bool downByKill)
	{
		if(grappleUp) {
			// Prevent cancellation of guiding patterns
			if(cachedBehaviour == DroneBehaviour.Guided || behaviour == DroneBehaviour.Guided) {
				cachedBehaviour = DroneBehaviour.Guided;
			}
			else {
				cachedBehaviour = DroneBehaviour.None;
			}
			behaviour = DroneBehaviour.Grappled;
			decisionBuffer = decisionBufferFrames;	// For clean re-entry assies 
			initializedDirection = false;
			
			baseControl.stopWalkCycle();
			if(droneMode == DroneMode.Broken) {
				animControl.setBrokenAnimation(DroneAnimPhase.brokenLifted, fastAnimPlay);
			}
			else {
				animControl.setGrappleHoldAnimation();
			}
		}
		else {
			behaviour = DroneBehaviour.ReleasingGrapple;
			// A paused drone becomes Free when it is dropped.
			if(droneMode == DroneMode.Pause) {
				setDroneMode(DroneMode.Free);
			}
            // After a kill, the walk cycle is not resumed here. The respawn path restarts it
            // through adjustRespawn.
            if(!downByKill) {
                baseControl.resetWalkCycle(true);
            }
			if(droneMode == DroneMode.Broken) {
				animControl.setBrokenAnimation(DroneAnimPhase.brokenOnGround, fastAnimPlay);
			}
		}
	}
	
	/// <summary>
	/// Drone only drops weapon and brake takeoff if its grapple status is still active.
	/// </summary>
	/// <returns>
	/// Grapple status.
	/// </returns>
	public override bool getGrappleStatus()
	{
		if(behaviour == DroneBehaviour.Grappled) {
			return true;
		} else {
			return false;
		}
	}
	
	
	#region turret
	
	public void alignTurret(GridDirection direction) {
		turretControl.alignTurretToWalk(direction);
	}
	
	public void adjustTurret() {
		turretControl.adjustTurret();
	}
	
	#endregion
	
	
	/// <summary>
	/// Update this instance AND IS OVERRIDEABLE.
	/// </summary>
	public override void Update() 
	{
		// Paused and grappled drones make no walk decisions at all.
		if(!Common.pauseGame 
			&& behaviour != DroneBehaviour.Pausing 
			&& behaviour != DroneBehaviour.Grappled) 
		{
			// Passed on as justReleased. It is true only on the frame the release buffer runs out.
			bool isBrainDetermined = false;
			
			// Narrated: Used for mission intro pose
			if(behaviour == DroneBehaviour.Narrated) {
				if(narratedDirection != GridDirection.None) {
					// Narration ends on the call where walk actually starts the narrated step.
					if(baseControl.walk(droneMode, narratedDirection, isBrainDetermined)) {
						narratedDirection = GridDirection.None;
						narrativeCallback();	// finishes narration process
					}
				}
			// Reload
			} else if (behaviour == DroneBehaviour.ReleasingGrapple) {
				// Counts Update calls after a release. With 4, the cached behaviour takes over on
				// the fourth frame. This needs decisionBuffer to be positive when release starts;
				// initialize and setGrappled(true) set it to 4.
				decisionBuffer--;
				if(decisionBuffer == 0) {
					behaviour = cachedBehaviour;
					isBrainDetermined = true;
				}
			}
			
			// Only Free and Program modes walk here. A Program drone with neither Docking nor
			// Guided behaviour walks as Free.
			if(behaviour != DroneBehaviour.ReleasingGrapple && behaviour != DroneBehaviour.Narrated) {
				switch(droneMode) {
					case DroneMode.Free:
						if(behaviour == DroneBehaviour.Docking) {
							// Free because otherwise brain sends arbitrary direction to move the animation and the
							// drone freezes everywhere on its way to the docking station.
							baseControl.walk(DroneMode.Docked, GridDirection.None, isBrainDetermined);
						}
						else {
							baseControl.walk(droneMode, GridDirection.None, isBrainDetermined);	// Guided direction here is by far not needed.
						}
						break;
					case DroneMode.Program:
						if(behaviour == DroneBehaviour.Docking) {
							baseControl.walk(DroneMode.Docked, GridDirection.None, isBrainDetermined);	// Docked pell mell here.
						}
						else if(behaviour == DroneBehaviour.Guided) {
							// If just released, reset the walking logic lock for switching to another direction
							baseControl.walk(droneMode, guidedDirection, isBrainDetermined);
						}
						else {
							baseControl.walk(DroneMode.Free, GridDirection.None, isBrainDetermined);
						}
						break;
				}
			}
		}
	}
}
