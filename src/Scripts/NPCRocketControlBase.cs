using UnityEngine;

internal class NPCRocketControlBase : MonoBehaviour {
	
	
	// external
	public float moveSpeed = 2.0f;
	public Transform towelTrans;


	// physics
	private LayerMask moveCollisionLayers = Common.layerGeneralMoveCollision;		// stops movement before any barrier no matter what height
	private float 		transportHeight;

	// constants
	private const float headRadius = 2.05f; 			// those are for collision checking and should be the heads diameter!
	private const float COLLISION_HEIGHT = 0.7f;
	private const float GRID_FLOAT = 5.0f;



	// internal variables
	private Transform baseTrans;
	private float			xBase, zBase;
	private float			xStart, zStart;
	private float			xDest, zDest;
	
	private bool 			isMoving;
	

	
	// Use this for initialization
	internal void Awake () {		
		// set up base movement
		baseTrans = transform;
		// The height is read once here, and every move forces y back to it.
		transportHeight = baseTrans.position.y;
		
		// set starting random direction values
		xBase = baseTrans.position.x;
		zBase = baseTrans.position.z;
		xDest = xBase;
		zDest = zBase;
		
		// start values at base of script, not reset at restart
		xStart = xBase; 
		// Grid steps count from these values rather than from the live position, so float drift
		// does not add up.
		zStart = zBase;		
	}
	
	
	// function called externally to move the rocket
	internal bool move( GridDirection moveIntention ) {
		
		bool intentionResult = false;

		// A new step starts only when idle, never for None, and only if nothing blocks the next
		// cell. A blocked call returns false and can be retried next frame.
		if ( !isMoving && moveIntention != GridDirection.None && !checkNearCollision( moveIntention ) ) {
			setGridDestination( moveIntention );
			isMoving = true;
			intentionResult = true;
		}		
		
		// The starting frame already moves. The result is true only on the frame the destination
		// is reached, so callers must repeat the same direction until then.
		if ( isMoving ) {
			translateBasePosition( moveIntention );
			intentionResult = !isMoving;
		}
		
		return intentionResult;
	}
	

	// function direct
	private bool checkNearCollision( GridDirection moveIntention ) {

		Ray collisionRay;
		Vector3 rayOrigin;
		
		switch ( moveIntention ) {
			
			case GridDirection.ZPositiv:

				rayOrigin = new Vector3( baseTrans.position.x,
										 transportHeight + COLLISION_HEIGHT,
										 baseTrans.position.z + headRadius );
				
				collisionRay = new Ray( rayOrigin, Vector3.forward );			
				break;
			
			case GridDirection.ZNegativ:
				
				rayOrigin = new Vector3( baseTrans.position.x,
										 transportHeight + COLLISION_HEIGHT,
										 baseTrans.position.z - headRadius );
				
				collisionRay = new Ray( rayOrigin, Vector3.back );			
				break;
			
			case GridDirection.XPositiv:
				
				rayOrigin = new Vector3( baseTrans.position.x + headRadius,
										 transportHeight + COLLISION_HEIGHT,
										 baseTrans.position.z );
				
				collisionRay = new Ray( rayOrigin, Vector3.right );
				break;
			
			
			case GridDirection.XNegativ:
				
				rayOrigin = new Vector3( baseTrans.position.x - headRadius,
										 transportHeight + COLLISION_HEIGHT,
										 baseTrans.position.z );
				
				collisionRay = new Ray( rayOrigin, Vector3.left );
				break;
				
			default:
				rayOrigin = new Vector3( baseTrans.position.x,
				                         transportHeight + COLLISION_HEIGHT,
				                         baseTrans.position.z + headRadius );
				
				collisionRay = new Ray( rayOrigin, Vector3.forward );			
				break;
		}		
		
		
		// The ray starts 2.05 from the centre and reaches 2.95 further, covering 5.0 in total,
		// which is exactly one GRID_FLOAT step.
		return Physics.Raycast( collisionRay, 2.95f, ( int ) moveCollisionLayers );	
	}
	

	
	
	// purpose of this function is to set definitev destinations for robot to fix floats to
	// save a grid based turning
	private void setGridDestination( GridDirection moveDirection ) {
		
		// For example, from zStart 10, ZPositiv sets zDest to 15. The start advances at once, so
		// the next step builds on this destination.
		switch ( moveDirection ) {
			
			case GridDirection.ZNegativ:
				zDest = zStart - GRID_FLOAT;
				xDest = xStart;
				
				// adjust base position
				zStart = zDest;
				break;
			
			
			case GridDirection.ZPositiv:
				zDest = zStart + GRID_FLOAT;
				xDest = xStart;
				
				// adjust base position			
				zStart = zDest;
				break;
			
			
			case GridDirection.XNegativ:
				xDest = xStart - GRID_FLOAT;
				zDest = zStart;
				
				// adjust base position			
				xStart = xDest;
				break;
			
			
			case GridDirection.XPositiv:
				xDest = xStart + GRID_FLOAT;
				zDest = zStart;
				
				// adjust base position			
				xStart = xDest;
				break;
		}
		
		// move the movement indicating target (not mandatory)
		towelTrans.position = new Vector3( xDest, transportHeight, zDest );
	}
	
	
	
	// checking the arrival of the object on the destination to test
	// if it is right on the raster
	private bool checkGridArrival() {

		bool gridArrivalResult = false;
		xBase = baseTrans.position.x;
		zBase = baseTrans.position.z;
		// Approximately absorbs tiny float error; the snap in translateBasePosition makes the
		// values match on arrival.
		if ( Mathf.Approximately( xBase, xDest ) && Mathf.Approximately( zBase, zDest ) ) {
			xStart = xDest;
			zStart = zDest;
			gridArrivalResult = true;
			isMoving = false;
		}

		return gridArrivalResult;
	}

	
	
	// raster aligning movement function
	// immediately checks arrival after a movement so destination gets exacct
	private void translateBasePosition( GridDirection moveDirection ) {
		
		switch ( moveDirection ) {
			
			case GridDirection.ZPositiv:
				baseTrans.position = new Vector3( baseTrans.position.x,
				                                 transportHeight,
				                                 baseTrans.position.z + moveSpeed * Time.deltaTime );
				// An overshoot snaps to the exact destination. At speed 2 with 0.1 s frames, z
				// 14.9 would become 15.1 and is set to 15 instead.
				if ( baseTrans.position.z > zDest ) {
					baseTrans.position = new Vector3( xDest, transportHeight, zDest );
				}
				break;
			
			case GridDirection.ZNegativ:
				baseTrans.position = new Vector3( baseTrans.position.x,
				                                 transportHeight,
				                                 baseTrans.position.z - moveSpeed * Time.deltaTime );
				if ( baseTrans.position.z < zDest ) {
					baseTrans.position = new Vector3( xDest, transportHeight, zDest );
				}
				break;
			
			case GridDirection.XNegativ:
				baseTrans.position = new Vector3( baseTrans.position.x - moveSpeed * Time.deltaTime,
				                                 transportHeight,
				                                 baseTrans.position.z );
				if ( baseTrans.position.x < xDest ) {
					baseTrans.position = new Vector3( xDest, transportHeight, zDest );
				}
				break;
			
			case GridDirection.XPositiv:
				baseTrans.position = new Vector3( baseTrans.position.x + moveSpeed * Time.deltaTime,
				                                 transportHeight,
				                                 baseTrans.position.z );
				if ( baseTrans.position.x > xDest ) {
					baseTrans.position = new Vector3( xDest, transportHeight, zDest );
				}
				break;
		}
			
		checkGridArrival();
	}
	
	
	
	/*
	 * Class ends here
	 */
}
