/*
 * Keeps per-drone search state for NPCProcedures.findFreePath. setUp picks the collision layers by
 * drone type. findFreePath passes the base position, a fixed changeDecisionBonus of 0.6, and the
 * stored direction and straight-field count by ref, so these carry over between calls until
 * resetPathfinder clears them.
 */
using UnityEngine;

internal class NPCDroneControlPathfinder : MonoBehaviour
{
	private const float changeDecisionBonus = 0.6f;
	private Transform base_trans;
	private LayerMask moveCollisionLayers;
	private GridDirection storedFreeDirection = GridDirection.None;
	private int straightFields;
	
	public void setUp(NPCDroneControlHeart heartControl)
	{
		base_trans = heartControl.droneBase_move.transform;
		
		if(heartControl.droneType == DroneType.Ground)
		{
			moveCollisionLayers = Common.layerGeneralMoveCollision;
		}
		else
		{
			moveCollisionLayers = Common.layerEnemyFlyingCollision;
		}
	}
	
	internal void resetPathfinder()
	{
		storedFreeDirection = GridDirection.None;
		straightFields = 0;
	}
	
	internal GridDirection findFreePath()
	{
		return NPCProcedures.findFreePath(base_trans.position, changeDecisionBonus, moveCollisionLayers, ref storedFreeDirection, ref straightFields);
	}

}
