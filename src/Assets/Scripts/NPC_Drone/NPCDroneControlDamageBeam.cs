/*
 * Damage trigger for a drone. setUp caches the player's life and grapple controllers, the drone's
 * brain and its save state. When the drone is removed from the scene, it drops any grapple, pauses
 * the drone, kills the player if the drone is a mission target, and then either respawns the drone
 * or removes it.
 */
using UnityEngine;

/// <summary>
/// Drone control damage.
/// </summary>
public class NPCDroneControlDamageBeam : DamageTriggerPattern
{
	private const float respawnDelay = 1.6f;

	private ManagerClarkLife clarkLife;
	private ClarkControlGrapple clarkGrappleControl;
	
	// Savestate information
	private PatternDroneControlBrain brainControl;
	private NPCDroneStateSave saveState;
	
	private bool isMissionTarget;
	private bool isCollateral;

	
	public void setUp(NPCDroneControlHeart heartControl)
	{
		clarkLife = Common.clarkLifeManager;
		clarkGrappleControl = Common.clarkGrappleControl;
		
		brainControl = heartControl.brainControl;
		saveState = heartControl.saveState;
		
		isVulnerable = heartControl.saveState.isVulnerable;
		isMissionTarget = heartControl.saveState.isMissionTarget;
		isCollateral = heartControl.saveState.isCollateral;
	}
	
	public override void resetTrigger(bool active)
	{
		base.resetTrigger(active);
		// Re-read from the save state because the brain's repositionRespawnPoint sets
		// isMissionTarget before calling resetTrigger(true).
		isMissionTarget = saveState.isMissionTarget;
	}
	
	// Override for mission failure and collateral behaviour
	protected override void removeFromScene()
	{
		if(brainControl.getGrappleStatus()) {
			clarkGrappleControl.releaseGrapple(true);
		}
		brainControl.setDroneMode(DroneMode.Pause);
		
		if(isMissionTarget) {
			clarkLife.killClark(respawnDelay);
		}
		
		// Only a drone that is neither a mission target nor collateral respawns right away.
		if(!isMissionTarget && !isCollateral) {
			brainControl.respawn(false);
		}
		else {
			brainControl.removeFromScene();
		}
	}
}
