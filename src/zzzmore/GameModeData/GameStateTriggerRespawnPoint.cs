using UnityEngine;
using System.Collections;
using System.Collections.Generic;

internal class GameStateTriggerRespawnPoint : MonoBehaviour {

	/// <summary>
	/// Grid cell size; Clark's state is saved only once his x and z are exact multiples of it.
	/// </summary>
	private const int GRID_INT = 5;

	public GridDirection clarkRespawnHeading = GridDirection.None;
	public bool isTargetDroneWayPoint;
	public GameStateTriggerRespawnDrone[] syncedDroneRespawns;
	public GameStateTriggerRespawnEnemy[] syncedEnemyRespawns;
	public ItemBoxSpawner syncedBoxSpawner;
	
	private GameStateLevelSave gameStateLevelSave;
	private ClarkControlBrain brainControl;
	private ClarkControlGrapple controlGrapple;
	private ClarkControlTurret controlTurret;
	private Transform clark_trans;

	internal void setUp(GameStateLevelSave levelsSave){
		gameStateLevelSave = levelsSave;
		brainControl = Common.clarkBrainControl;
		controlGrapple = Common.clarkGrappleControl;
		controlTurret = Common.clarkTurretControl;
		clark_trans = Common.clarkFigure_trans;
	}
	
	internal void setTriggerActivity(bool active){
		collider.enabled = active;
	}
	
	internal void OnTriggerEnter(Collider enteringCollider) {
		if(enteringCollider.gameObject.layer == 11) {//Clark is in the gate trigger volume
			// Disabled first, so this point fires once until setTriggerActivity turns it back on.
			collider.enabled = false;
			//Se if there are drones to relocate the respawn point for, starting them on the way to Clark
			if(isTargetDroneWayPoint){
				//See if Clark is grappling someone
				NPCDroneControlBrain droneBrain = controlGrapple.getGrappledDroneLink();
				if(droneBrain != null)
					adjustDroneRespawn(droneBrain);
			}
			//If there is a hazard respawn with this, delete so it can come back
			if(syncedBoxSpawner != null)
				syncedBoxSpawner.deactivateRespawn();
			//Set up the pause while Clark does his move to the heading and then save the variety of elements
			brainControl.adjustNarrativeBlock(1);
			StartCoroutine(waitForGridFix());
		}
	}

	IEnumerator waitForGridFix(){
		// Checked every frame. The float modulo needs an exact multiple: x = 15.0 passes, 15.0001
		// keeps waiting. The turret must also have stopped turning.
		while(((clark_trans.position.x % GRID_INT) != 0) | ((clark_trans.position.z % GRID_INT) != 0) | controlTurret.getIsTurning())
			yield return null;
		// Saved only after alignment, so the stored position lies on the grid. Synced drone and
		// enemy respawns run after this save.
		gameStateLevelSave.captureClarkState(clarkRespawnHeading,true,true,true,transform.position);
		//See if there any elements to reset
		if((syncedDroneRespawns != null) && (syncedDroneRespawns.Length > 0)){
			for(int index = 0;index < syncedDroneRespawns.Length;index++)
				syncedDroneRespawns[index].processTriggerEvent();
		}
		if((syncedEnemyRespawns != null) && (syncedEnemyRespawns.Length > 0))
			for(int index = 0;index < syncedEnemyRespawns.Length;index++)
				syncedEnemyRespawns[index].processTriggerEvent();
		brainControl.adjustNarrativeBlock(-1);
	}

	/// <summary>
	/// Places the drone respawn one cell (5 units) from this point along Clark's heading. For
	/// example, ZPositiv at (10,0,20) gives (10,0,25). With None nothing is repositioned.
	/// </summary>
	private void adjustDroneRespawn(NPCDroneControlBrain droneBrainControl){
		Vector3 adjustedPosition = Vector3.zero;
		switch(clarkRespawnHeading){
			case GridDirection.ZPositiv:
				adjustedPosition = new Vector3(transform.position.x,transform.position.y,transform.position.z + 5.0f);
				break;
			case GridDirection.XPositiv:
				adjustedPosition = new Vector3(transform.position.x + 5.0f,transform.position.y,transform.position.z);
				break;
			case GridDirection.ZNegativ:
				adjustedPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z - 5.0f);
				break;
			case GridDirection.XNegativ:
				adjustedPosition = new Vector3(transform.position.x - 5.0f, transform.position.y, transform.position.z);
				break;
		}
		if(clarkRespawnHeading != GridDirection.None){
			droneBrainControl.repositionRespawnPoint(adjustedPosition,clarkRespawnHeading,false);
		}
	}
}
