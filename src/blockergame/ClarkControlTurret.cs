/*
 * Turns Clark's turret in 90-degree steps from rotation input and keeps a grid heading that
 * matches it. reactOnInput is the entry point. It drops input during narrative or elevator blocks
 * and holds at most one pending input. While grappling it asks ClarkControlGrapple whether a turn
 * is allowed, then starts an iTween RotateBy. The heading and towel direction change as soon as a
 * turn starts. isTurning stays true until iTween's completion message calls fixTurretTurnStatus,
 * which also tells the grapple control the turn is done. Inputs that are not cached go back to
 * InputRecyclePool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClarkControlTurret : MonoBehaviour, IControlable {

	/// <summary>
	/// Only one input can wait in the cache; storing another while it is full recycles the new one.
	/// </summary>
	private const int capacityMax = 1;
	
	private const string rotationName = "turretRotateBy";
	private const float rotationSpeed = 0.4f;
	private const float rotationDelay = 0.0f;
	private const iTween.EaseType rotationEase = iTween.EaseType.easeOutQuad;
	private const string rotationComplete = "fixTurretTurnStatus";
	
	private GameObject controlCenter;
	private GameObject clarkTurret_move;
	private Transform clarkTurret_trans;
	
	private ClarkControlBrain controlBrain;
	private ClarkControlGrapple controlGrapple;
	private ClarkControlTowel controlTowel;
	
	private List<PlayerInput> inputCache;
	private Hashtable rotationHashTable = new Hashtable();
	
	bool instantRecycle;
	
	GridDirection turretHeading;
	bool isTurning;

	public void setUp(){
		inputCache = new List<PlayerInput>();
		inputCache.Capacity = capacityMax;
	
		controlCenter = Common.clarkBrainControl.gameObject;
		clarkTurret_move = Common.clarkTurret_move;
		clarkTurret_trans = Common.clarkTurret_trans;
		controlBrain = Common.clarkBrainControl;
		controlTowel = Common.clarkTowelControl;
		controlGrapple = Common.clarkGrappleControl;

		// Snaps the start angle to a heading: 0 or 360 is ZPositiv, 90 XPositiv, 180 ZNegativ, and
		// any other value, including 270 or an off-grid 45, is XNegativ.
		int turretRotation = Mathf.RoundToInt(clarkTurret_trans.transform.eulerAngles.y);
		if(turretRotation == 0 || turretRotation == 360 ){
			turretHeading = GridDirection.ZPositiv;
		}else if(turretRotation == 90 ){
			turretHeading = GridDirection.XPositiv;
		}else if(turretRotation == 180 ){
			turretHeading = GridDirection.ZNegativ;
		}else{
			turretHeading = GridDirection.XNegativ;
		}
		
		iTween.Init(clarkTurret_move);
	}
		
	protected void storeInput(PlayerInput playerInput){
		if(inputCache.Count < capacityMax){
			inputCache.Add(playerInput);
		}else{
			recycleInput(playerInput);
		}
	}

	/// <summary>
	/// Assumes the cache is not empty; callers check inputCache.Count first.
	/// </summary>
	protected PlayerInput obtainInput(){
		PlayerInput output = inputCache[0];
		inputCache.RemoveAt(0);
		return output;
	}
	
	protected void recycleInput(PlayerInput playerInput){
		InputRecyclePool.recycleInputContainer(playerInput);
	}

	protected void processInput(PlayerInput playerInput){
		float rotationAngle = 0;
		rotationAngle = calculateRotationAngle(turretHeading, playerInput.rotationIntent);
		if(rotationAngle != 0){
			isTurning = true;
			// iTween RotateBy takes amounts as fractions of a full turn, so 90 becomes 0.25 and
			// -90 becomes -0.25.
			rotateTurret(rotationAngle / 360);
		}
		recycleInput(playerInput);
	}
	
	public void reactOnInput(PlayerInput playerInput){
		bool keepIt = true;
		bool readyToExecute = true;
		bool blockInput = false;
		// Inputs flagged narratedInput pass through the narrative and elevator blocks.
		if((controlBrain.narrativeBlock > 0 || controlBrain.elevatorBlock > 0) && !playerInput.narratedInput){
			blockInput = true;
			keepIt = false;
		}

		// A cached input is served before the new one; readyToExecute becomes false even if the
		// cached one runs, so the new input cannot start a second turn in the same call.
		if(inputCache.Count > 0){ 
			readyToExecute = false;
			if(!isTurning){
				PlayerInput storedInput = obtainInput();
				if(controlGrapple.isGrappling){
					switch(controlGrapple.checkGrappleTurnBlock(turretHeading, storedInput.rotationIntent)){
						case CollisionType.None:
							if(!blockInput) processInput(storedInput);
							else recycleInput(storedInput);
							break;
						case CollisionType.Queue:
							if(!blockInput) storeInput(storedInput);
							else recycleInput(storedInput);
							break;
						case CollisionType.Stop:
							recycleInput(storedInput);
							break;
					}
				}else if(!blockInput) processInput(storedInput);
				else recycleInput(storedInput);
			}
		}

		// Input without rotation, or arriving during a block, is recycled at once.
		if(!playerInput.receivedRotationInput || blockInput){
			recycleInput(playerInput);
			keepIt = false;
		}else if(instantRecycle && !playerInput.rotationInputDown){
			recycleInput(playerInput);
			keepIt = false;
		}else{
			// CollisionType.None falls through with keepIt still true, so the turn runs below.
			if(readyToExecute && !isTurning && controlGrapple.isGrappling){
				switch(controlGrapple.checkGrappleTurnBlock(turretHeading, playerInput.rotationIntent)){
					case CollisionType.Queue:
						storeInput(playerInput);
						keepIt = false;
						break;
					case CollisionType.Stop:
						recycleInput(playerInput);
						keepIt = false;
						instantRecycle = true;
						break;
				}
			}
			if(keepIt && readyToExecute && !isTurning){
				processInput(playerInput);
				instantRecycle = false;
			}else if(keepIt && playerInput.rotationInputDown){
				storeInput(playerInput);
				instantRecycle = false;
			}else if(keepIt){
				recycleInput(playerInput);
			}
		}
	}
	
	
	public GridDirection getTurretHeading(){
		return turretHeading;
	}

	public bool getIsTurning(){
		return isTurning;
	}
	
	/// <summary>
	/// Maps any angle to the nearest heading by 90-degree bands, e.g. 100 gives XPositiv, 315 gives
	/// XNegativ and 316 gives ZPositiv. It ends the turn state at once without waiting for a tween.
	/// </summary>
	public void resetInitialComponentStatus(float turretRotation){
		if(turretRotation > 45 && turretRotation <= 135 ){
			turretHeading = GridDirection.XPositiv;
		}else if(turretRotation > 135 && turretRotation <= 225 ){
			turretHeading = GridDirection.ZNegativ;
		}else if(turretRotation > 225 && turretRotation <= 315 ){
			turretHeading = GridDirection.XNegativ;
		}else{
			turretHeading = GridDirection.ZPositiv;
		}
		isTurning = false;
		controlGrapple.finalizeTurretAction();
		controlTowel.setTowelDirection(turretHeading);
	}

	public void flagChangedLocation(){
		instantRecycle = false;
	}

	/// <summary>
	/// Sets turretHeading and the towel direction to the destination before the tween runs, and
	/// returns +90 for Clock or -90 for Counterclock; e.g. XNegativ with Clock gives 90 and
	/// ZPositiv.
	/// </summary>
	private float calculateRotationAngle(GridDirection rotationStart, RotationDirection rotationDirection) {
		float rotationAngle = 0;
		GridDirection rotationDestination = GridDirection.ZPositiv;
		switch(rotationDirection){
			case RotationDirection.Clock:
				rotationAngle = 90;
				switch(rotationStart){
					case GridDirection.ZPositiv:
						rotationDestination = GridDirection.XPositiv;
						break;
					case GridDirection.XPositiv:
						rotationDestination = GridDirection.ZNegativ;
						break;
					case GridDirection.ZNegativ:
						rotationDestination = GridDirection.XNegativ;
						break;
					case GridDirection.XNegativ:
						rotationDestination = GridDirection.ZPositiv;
						break;
				}
				break;
			case RotationDirection.Counterclock:
				rotationAngle = -90;
				switch(rotationStart){
					case GridDirection.ZPositiv:
						rotationDestination = GridDirection.XNegativ;
						break;
					case GridDirection.XPositiv:
						rotationDestination = GridDirection.ZPositiv;
						break;
					case GridDirection.ZNegativ:
						rotationDestination = GridDirection.XPositiv;
						break;
					case GridDirection.XNegativ:
						rotationDestination = GridDirection.ZNegativ;
						break;
				}
				break;
		}
		turretHeading = rotationDestination;
		controlTowel.setTowelDirection(rotationDestination);
		return rotationAngle;
	}
	
    private void rotateTurret(float rotationAngle){
		// The table is cleared and refilled on each turn, so one instance serves every call.
		rotationHashTable.Clear();
		rotationHashTable.Add("name", rotationName);
		rotationHashTable.Add("y", rotationAngle);
		rotationHashTable.Add("time", rotationSpeed);
		rotationHashTable.Add("delay", rotationDelay);
		rotationHashTable.Add("easetype", rotationEase);
		rotationHashTable.Add("oncomplete", rotationComplete);
		rotationHashTable.Add("oncompletetarget", controlCenter);
			
		iTween.RotateBy(clarkTurret_move, rotationHashTable);		
    }
	
	/// <summary>
	/// Called by name through iTween's oncomplete message, so being private does not prevent the
	/// call.
	/// </summary>
	private void fixTurretTurnStatus(){
		isTurning = false;
		controlGrapple.finalizeTurretAction();
	}
}
