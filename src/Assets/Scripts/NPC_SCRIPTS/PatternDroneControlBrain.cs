/*
 * Runs a drone's behaviour. setUp, called by the heart, caches the parts, snaps the respawn point
 * to the grid, seeds the save state and, unless a saved file is loading, calls initialize. Each
 * frame, while the game isn't paused and behaviour isn't Pausing, Update asks the base to walk
 * according to mode and behaviour. Guide triggers, narration and respawn change behaviour from
 * outside. cachedBehaviour holds the state to switch to after the one-second unpause timer, or
 * while grappling or pausing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PatternDroneControlBrain : MonoBehaviour
{
	public enum DroneBehaviour
	{
		None,
		Pausing,
		Guided,
		Docking,
		Screwing,
		Grappled,
		ReleasingGrapple,
		Respawning,
		Narrated
	}
	public Renderer brainGlow_glow;
	public Material brainGlowMaterialA;
	public Material brainGlowMaterialB;
	public Material brainGlowMaterialC;
	public DroneColor droneColor;
	public DroneMode droneMode = DroneMode.Free;

	protected Transform baseTrans;
	protected Transform anchorTrans;
	protected Transform respawnTrans;
	
	protected Collider towelCollider;

	protected NPCDroneControlBase baseControl;
	protected NPCDroneControlDamageBeam damageControl;
	protected NPCDroneStateSave saveState;
	
	internal DroneType droneType;
	
	protected SwitchableDroneProgrammer connectedProgrammer;
	
	/// <summary>
	/// Starts as Pausing, so Update does nothing until initialize or unPauseTimer changes it.
	/// </summary>
	public DroneBehaviour behaviour = DroneBehaviour.Pausing;
	public DroneBehaviour cachedBehaviour;
	
	protected GenericCallback narrativeCallback;
	protected GridDirection guidedDirection = GridDirection.None;
	protected GridDirection narratedDirection = GridDirection.None;
	
	internal bool initializedDirection;
	

	public virtual void setUp(NPCDroneControlHeart heartControl)
	{
		baseTrans = heartControl.droneBase_move.transform;
		anchorTrans = heartControl.droneAnchor_collider.transform;
		respawnTrans = heartControl.droneRespawnPoint.transform;
		towelCollider = heartControl.droneTowel_move.collider;

		baseControl = heartControl.baseControl;
		damageControl = heartControl.damageControl;
		saveState = heartControl.saveState;
		droneType = heartControl.droneType;
	
		// RESPAWN
		Vector3 respawnPosition = respawnTrans.position;
		// x and z are rounded to whole units, and y becomes 0, or 4.7 when above 1; for example,
		// (3.4, 5.2, -1.6) becomes (3, 4.7, -2).
		int flooredX = Mathf.RoundToInt(respawnPosition.x);
		int flooredZ = Mathf.RoundToInt(respawnPosition.z);
		float figurePosition = 0;
		if(respawnPosition.y > 1) figurePosition = 4.7f;
		respawnTrans.position = new Vector3(flooredX, figurePosition, flooredZ);
		
		saveState.initialPosition = baseTrans.position;
		saveState.initialRotation = baseTrans.rotation;
		saveState.respawnPosition = saveState.initialPosition;
		saveState.respawnRotation = saveState.initialRotation;
		saveState.respawnDroneMode = saveState.initialDroneMode;
		saveState.respawnProgramColor = saveState.initialProgramColor;
		
		if(!Common.savedFileLoad)
		{
			initialize(true);
		}
	}
	
	protected virtual void initialize(bool isLevelStart)
	{
		initializedDirection = false;
		guidedDirection = GridDirection.None;
	
		if(saveState.isStartingNarrated)
		{
			behaviour = DroneBehaviour.Narrated;
		}
	
		// Only a narrated drone at level start waits for Narrated; after a respawn cachedBehaviour
		// is None.
		cachedBehaviour = isLevelStart && saveState.isStartingNarrated ? DroneBehaviour.Narrated : DroneBehaviour.None;
		
		// Mission targets take the respawn snapshot, which repositionRespawnPoint and
		// restoreFromFileData change. Other drones take the secondary setup on respawn when
		// usesSecondaryRespawn is set, and the initial one otherwise.
		if(saveState.isMissionTarget)
		{
			droneMode = saveState.respawnDroneMode;
			droneColor = saveState.respawnProgramColor;
		}
		else
		{
			if(!isLevelStart && saveState.usesSecondaryRespawn)
			{
				droneMode = saveState.secondaryDroneMode;
				droneColor = saveState.secondaryProgramColor;
			}
			else
			{
				droneMode = saveState.initialDroneMode;
				droneColor = saveState.initialProgramColor;
			}
		}
		
		// orient drone according to base
		GridDirection baseDirection = NPCProcedures.getDirectionFromAngle(baseTrans.eulerAngles.y);
		baseControl.setBaseDirection(baseDirection);
		
		// Modes without a case leave the towel collider and the glow as they were.
		switch(droneMode)
		{
			case DroneMode.Program :
				towelCollider.enabled = true;
			
				brainGlow_glow.enabled = true;
				switch(droneColor)
				{
					case DroneColor.GuideColorA :
						brainGlow_glow.material = brainGlowMaterialA;
						break;
					case DroneColor.GuideColorB :
						brainGlow_glow.material = brainGlowMaterialB;
						break;
					case DroneColor.GuideColorC :
						brainGlow_glow.material = brainGlowMaterialC;
						break;
					case DroneColor.None :
						brainGlow_glow.enabled = false;
						break;
				}
				break;
			case DroneMode.Free :
				towelCollider.enabled = true;

				brainGlow_glow.enabled = false;
				break;
			case DroneMode.Pause :
				towelCollider.enabled = true;

				brainGlow_glow.enabled = false;
				break;
		}
		
		
		// In Pause mode the timer is skipped, so behaviour stays as it is until something else
		// sets it.
		if(droneMode != DroneMode.Pause)
		{
			StartCoroutine(unPauseTimer());
		}
	}

	public virtual void Start()
	{
		// The base is lifted 0.1 now and lowered 0.1 by triggerJumpTimer a tenth of a second
		// later, so it ends where it started.
		baseTrans.position = new Vector3(baseTrans.position.x,
			                                 baseTrans.position.y + 0.1f,
			                                 baseTrans.position.z);
		
		StartCoroutine(triggerJumpTimer());
	}
	
	protected IEnumerator unPauseTimer()
	{
		yield return new WaitForSeconds(1.0f);
		
		behaviour = cachedBehaviour;
	}
	
	protected IEnumerator triggerJumpTimer()
	{
		yield return new WaitForSeconds(0.1f);
		
		baseTrans.position = new Vector3(baseTrans.position.x,
		                                 baseTrans.position.y - 0.1f,
		                                 baseTrans.position.z);
	}
	
	#region InputEvents

	public virtual void respawn(bool levelReset)
	{
		// The anchor collider is off while the drone is reset and on again afterwards.
		// completeRespawn runs before initialize, so the base direction is read after
		// adjustRespawn has run.
		anchorTrans.collider.enabled = false;

		cachedBehaviour = DroneBehaviour.None;
		// Pausing stops Update for now. initialize may replace it with Narrated for narrated
		// drones, and unless the mode is Pause, unPauseTimer later applies cachedBehaviour None.
		behaviour = DroneBehaviour.Pausing;
		
		completeRespawn();
		initialize(false);	
	
		anchorTrans.collider.enabled = true;
	}
	
	public virtual void removeFromScene()
	{
		behaviour = DroneBehaviour.Pausing;
		
		// The base and towel are moved to height 10000, and Pausing stops further walking.
		baseTrans.position = new Vector3(baseTrans.position.x, 10000.0f, baseTrans.position.z);
		towelCollider.transform.position = baseTrans.position;
	}
	
	public virtual void repositionRespawnPoint(Vector3 pos, GridDirection respawnHeading, bool missionGate)
	{
		// Only mission targets respawn from these values, and translateToFileData saves them.
		saveState.respawnPosition = pos;
		saveState.respawnRotation = NPCProcedures.getRotationFromDirection(respawnHeading);
		saveState.respawnDroneMode = droneMode;
		saveState.respawnProgramColor = droneColor;
	}
	
	#endregion
	
	/// <summary>
	/// Releases any connected programmer, resets the damage trigger and moves the base. Mission
	/// targets go to the respawn snapshot, secondary-respawn drones go to respawnTrans as snapped
	/// in setUp, and others go to the initial pose. This matches the mode choice in initialize.
	/// </summary>
	protected virtual void completeRespawn()
	{
		if(connectedProgrammer != null)
		{
			connectedProgrammer.resetTrigger();
			connectedProgrammer = null;
		}
		
		damageControl.resetTrigger(true);
		
		// put drone back to respawn position and rotation
		if(saveState.isMissionTarget)
		{
			baseControl.adjustRespawn(saveState.respawnPosition,
			                          saveState.respawnRotation);
		}
		else
		{
			if(saveState.usesSecondaryRespawn)
			{
				baseControl.adjustRespawn(respawnTrans.position, respawnTrans.rotation);

			}
			else
			{
				baseControl.adjustRespawn(saveState.initialPosition, saveState.initialRotation);

			}
		}
	}
	#region Gameplay Events
	
	public virtual void setDroneMode(DroneMode mode)
	{
		droneMode = mode;
		
		// The glow is shown only in Program mode; Pause also sets behaviour to Pausing.
		switch(mode)
		{
			case DroneMode.Pause :
				behaviour = DroneBehaviour.Pausing;
				break;
				
			case DroneMode.Program :
				brainGlow_glow.renderer.enabled = true;
				break;
		
		}
		if(mode !=  DroneMode.Program)
			brainGlow_glow.renderer.enabled = false;
	}
	
	public virtual void setDroneColor(DroneColor color)
	{
		droneColor = color;
		// None hides the glow; the other colours swap the material without changing whether it is
		// shown.
		switch(color)
		{
			case DroneColor.GuideColorA :
				brainGlow_glow.material = brainGlowMaterialA;
				break;
			case DroneColor.GuideColorB :
				brainGlow_glow.material = brainGlowMaterialB;
				break;
			case DroneColor.GuideColorC :
				brainGlow_glow.material = brainGlowMaterialC;
				break;
			case DroneColor.None :
				brainGlow_glow.enabled = false;
				break;
		}
	}
	
	public virtual void setGuided(bool guided, GridDirection guideDirection)
	{
		// While pausing or grappling, the request goes into cachedBehaviour instead of
		// interrupting, and the direction is stored either way. For example, a drone still in its
		// first second enters a matching guide: cachedBehaviour becomes Guided, and unPauseTimer
		// switches to it.
		if (behaviour == DroneBehaviour.ReleasingGrapple || behaviour == DroneBehaviour.Grappled || behaviour == DroneBehaviour.Pausing)
		{
			if (guided)
			{
				cachedBehaviour = DroneBehaviour.Guided;
			}
			else
			{
				cachedBehaviour = DroneBehaviour.None;
			}
		}
		else
		{
			if (guided)
			{
				behaviour = DroneBehaviour.Guided;
			}
			else
			{
				behaviour = DroneBehaviour.None;
			}
		}
		guidedDirection = guideDirection;
	}
	
	public virtual void setConnectedProgrammer(SwitchableDroneProgrammer programmer)
	{
		connectedProgrammer = programmer;
	}

	#endregion
	
	public virtual void setNarrated(bool narrated)
	{
		behaviour = narrated ? DroneBehaviour.Narrated : DroneBehaviour.None;
	}
	
	public virtual void passNarrationEvent(GridDirection scriptedDirection, GenericCallback callback)
	{
		behaviour = DroneBehaviour.Narrated;
		// Update walks narratedDirection each frame. Once walk returns true, the direction is
		// cleared and the callback runs once.
		narrativeCallback = callback;
		narratedDirection = scriptedDirection;
	}

	public virtual Vector3 getBasePosition()
	{
		return baseTrans.position;
	}
	
	public virtual void Update()
	{
		if(!Common.pauseGame && behaviour != DroneBehaviour.Pausing)
		{
			if(behaviour == DroneBehaviour.Narrated)
			{
				if(narratedDirection != GridDirection.None)
				{
					if(baseControl.walk(droneMode, narratedDirection, false))
					{
						narratedDirection = GridDirection.None; 
						narrativeCallback.Invoke();
					}
				}
			}
			
			// The mode switch runs after the narration step as well, so a Narrated drone in Free
			// or Program mode also gets this walk call.
			switch(droneMode)
			{
				case DroneMode.Free :
					baseControl.walk(droneMode, GridDirection.None, false);
					break;
					
				case DroneMode.Program :
					if(behaviour == DroneBehaviour.Guided)
					{
						baseControl.walk(droneMode, guidedDirection, false);
					}
					else
					{
						// A Program drone that isn't Guided walks as a Free drone.
						baseControl.walk(DroneMode.Free, GridDirection.None, false);
					}
					break;
					
			}
		}
	}
	
	#region External Queries

	public virtual bool getGrappleStatus()
	{
		// This brain never reports a grapple.
		return false;
	}
	
	#endregion
}
