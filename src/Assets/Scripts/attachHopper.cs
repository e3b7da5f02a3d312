using UnityEngine;

/// <summary>
/// Moves the hopper cell by cell on the grid and reports each arrival through the callback from
/// setUp.
/// </summary>
public class NPCHopterControlBase {
	// Class for Hopper and NPC Controller logik
	
	private NPCControlTowel towelControl;
	private Transform figure_trans;
	private Transform towel_trans;
	private GenericCallback digestedCallback;
	private float moveSpeed;
	private bool isMoving;
	private LayerMask layerCollision = Common.layerEnemyFlyingCollision;
	
	protected GridDirection currentDirection = GridDirection.None;
	protected Vector3 back;
	protected Vector3 dest;
	protected Vector3 start;
	protected GridDirection possibleDirections;
	
	
	// CONSTRUCTOR
	public NPCHopterControlBase (){}
	
	
	// CALL SETUP
	public void setUp(NPCHopterControlBrain brainControl, GenericCallback callback){
		towelControl = brainControl.towelControl;
		figure_trans = brainControl.figure_trans;
		towel_trans = brainControl.towel_trans;
		digestedCallback = callback;
		moveSpeed = brainControl.moveSpeed;
		initialize ();
	}
	
	
	// CALL INITIALIZE
	public void initialize(){
		currentDirection = GridDirection.None;
		possibleDirections = GridDirection.All;
		isMoving = false;
		// back, dest and start come from the local position, while the towel is set from the world
		// position.
		back = figure_trans.localPosition;
		dest = back;
		start = back;
		towel_trans.position = figure_trans.position;
	}
	
	
	// CALL GRID DESTINATION
	private void setGridDestination(GridDirection moveDirection){
		isMoving = true;
		currentDirection = moveDirection;
		// request possible Direction
		possibleDirections = NPCProcedures.setGridDestination (moveDirection, ref start, ref dest, figure_trans, towel_trans);
	}
	
	
	// TRANSLATE LOCAL POSITION
	private void translateBasePosition(GridDirection moveDirection){
		// move Hopter and camera gameObject
		bool destMatch = NPCProcedures.moveOnGrid(moveDirection, dest, moveSpeed, figure_trans);
		// check for destination match
		if (destMatch) {setGridArrival();}
	}
	
	
	// SET DESTINATION ARRIVAL
	private void setGridArrival(){
		// store overlay value and position
		back.x = figure_trans.position.x;
		// Only x and z are updated, so y keeps its value from initialize.
		back.z = figure_trans.position.z;
		start.x = back.x;
		start.z = back.z;
		currentDirection = GridDirection.None;
		// Any direction is allowed again for the next step.
		possibleDirections = GridDirection.All;
		isMoving = false;
		// digesting the message that the hopper reached the position
		// can start next move action
		digestedCallback();
	}
	
	// MOVE CONTROL
	public void move(GridDirection moveIntention){
		
		// trigger moving horizontaly
		if (!isMoving && (moveIntention != GridDirection.None) 
			&& (moveIntention != currentDirection) &&(moveIntention == possibleDirections || possibleDirections == GridDirection.All)
			&& !towelControl.checkTowelConflict (NPCProcedures.getVirtualGridDestination(figure_trans.position, moveIntention))
				&& !NPCProcedures.checkNearCollision(figure_trans.position, moveIntention, 0.0f,layerCollision)) {
			// A move starts only when idle, the direction is allowed, the towel has no conflict at
			// the target cell and nothing on the flying collision layer is near. Otherwise the
			// call does nothing this frame.
			setGridDestination(moveIntention);
		}
		
		// are we still moving?
		if (isMoving) {
			// Once started, the move continues each frame until arrival calls back to the brain.
			translateBasePosition(currentDirection);
		}
	}

}
