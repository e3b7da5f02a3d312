/*
 * Keeps two towel markers in step with Clark on the grid: a self marker at Clark's destination and
 * a box marker. The box marker moves with it, or, while box blocking is active, sits one cell
 * ahead in the current towel direction. ClarkControlTurret sets that direction through
 * setTowelDirection, and the check methods report whether a target point overlaps either marker or
 * an NPC towel. setUp must run first, since it caches both transforms from Common and disables the
 * box collider.
 */
using UnityEngine;

public class ClarkControlTowel : IControlable{
	
	private const float GRID_FLOAT = 5.0f;
	
	private Transform towelSelf_trans;
	private Transform towelBox_trans;
	private Collider towelCollider;
	private bool towelBoxActive;
	
	Vector3 clarkDestination;
	Vector3 towelDirection = new Vector3(0, 0, 0); 
	
	NPCManagerTowel towelManager;
	
	public ClarkControlTowel(){ }
	public void setUp(){
		clarkDestination = Common.clarkFigure_trans.position;
		towelSelf_trans = Common.clarkTowelSelf_move.transform;
		towelBox_trans = Common.clarkTowelBox_move.transform;
		towelCollider = towelBox_trans.collider;
		towelCollider.enabled = false;
		towelBoxActive = false;
	}

	public void connectManager(NPCManagerTowel towelManager){
		this.towelManager = towelManager;
	}

	public void resetInitialComponentStatus(Vector3 clarkPos){
		clarkDestination = clarkPos;
		towelSelf_trans.position = clarkPos;
		towelBox_trans.position = clarkPos;
	}

	public void reactOnInput(PlayerInput playerInput){}
	
	/// <summary>
	/// Only moves the box while blocking is active, one cell ahead of the destination; e.g.
	/// destination (10,0,5) with heading XPositiv puts it at (15,0,5).
	/// </summary>
	internal void updateTowel() {
		if(towelBoxActive){
			towelBox_trans.position = clarkDestination + towelDirection;
		}
	}

	internal void setBoxBlockTowel(bool active){
		if(active){
			towelBoxActive = true;
		}else{
			towelBoxActive = false;
		}
	}

	/// <summary>
	/// While blocking is active the box is left where updateTowel puts it; otherwise it snaps onto
	/// the new destination together with the self marker.
	/// </summary>
	internal void setClarkDestination(Vector3 destination){
		clarkDestination = destination;
		towelSelf_trans.position = clarkDestination;
		if(!towelBoxActive){
			towelBox_trans.position = clarkDestination;
		}
	}

	/// <summary>
	/// Each case zeroes the other axis, so the offset always has one axis of plus or minus 5 and y
	/// stays at its initial 0.
	/// </summary>
	internal void setTowelDirection(GridDirection gridHeading){
		switch(gridHeading){
			case GridDirection.ZPositiv:
				towelDirection.x = 0;
				towelDirection.z = GRID_FLOAT;
				break;
			case GridDirection.XPositiv:
				towelDirection.z = 0;
				towelDirection.x = GRID_FLOAT;
				break;
			case GridDirection.ZNegativ:
				towelDirection.x = 0;
				towelDirection.z = -GRID_FLOAT;
				break;
			case GridDirection.XNegativ:
				towelDirection.z = 0;
				towelDirection.x = -GRID_FLOAT;
				break;
		}
	}

	/// <summary>
	/// Returns false when no manager has been connected via connectManager.
	/// </summary>
	internal bool checkNPCTowelConflict(Vector3 targetPos){
		if(	towelManager != null &&
			towelManager.checkTowelConflict(targetPos, -1, true)
			){
			return true;
		}
		return false;
	}

	internal bool checkClarkTowelConflict(Vector3 targetPos){
		if(	NPCProcedures.checkPointOverlay(targetPos, towelBox_trans.position) ){
			return true;
		}
		if(	NPCProcedures.checkPointOverlay(targetPos, towelSelf_trans.position) ){
			return true;
		}
		return false;
	}
}
