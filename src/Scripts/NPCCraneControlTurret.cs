using UnityEngine;
using System.Collections;

/// <summary>
/// This class is attached to the turret part of the crane. It handles the turning of
/// the turret and the alignment of the crane along global directions. It also stores
/// the alignment of the previous base object to revert the crane to in case it respawns.
/// 
/// Rotation has to deals with two degree systems, the unity full degree system and the
/// turret barrel degree system with a range of 0-360 degree.
/// 
/// The crane heart consists of 2 heart objects:
/// heart_turret for actively controling the turret rotation and
/// heart_base a storage locator to respawn the base in correct rotation
/// </summary>
class NPCCraneControlTurret : MonoBehaviour {
    Transform 	      turret_trans;
	GameObject        turret_move;				// object to be rotated by script to move the crane for alignment
	float		      rotationSpeed;
	/// <summary>
	/// Set when a rotation starts and cleared only by setTurretRotationDone or restoreSavedState;
	/// while set, turn() refuses and alignTurretToWalk queues the request.
	/// </summary>
	bool			  isTurning;				// flag for already turning crane		
	GenericCallback	  narrativeCallback;
	iTween.EaseType   turretRotationEase = iTween.EaseType.easeInOutSine;
	/// <summary>
	/// iTween calls this method by name when a rotation ends, so it must match
	/// setTurretRotationDone exactly.
	/// </summary>
	string 		      turretRotationDone = "setTurretRotationDone";
	Hashtable 	      turretRotationHT = new Hashtable();
	
	/// <summary>
	/// Updated when a rotation starts, not when it ends, so during a turn it already holds the
	/// target direction.
	/// </summary>
	GridDirection turretDirection = GridDirection.None;
	/// <summary>
	/// Latest alignment requested while busy; None means nothing is waiting.
	/// </summary>
	GridDirection cachedTurretDirection = GridDirection.None;
	
	
	// called when level gets created
	// correct all starting positions of crane for starting 
	//
	public void setUp ( NPCCraneControlHeart heartControl,
						NPCCraneSaveData saveData,
						float turretRotationSpeed ) {
		
		turret_trans = heartControl.turret_trans;
		turret_move = turret_trans.gameObject;
		rotationSpeed = turretRotationSpeed;
		
		// extract the orientation of the cranes turret to determine
		// the turret axis positions
		float turretRotation = turret_trans.eulerAngles.y;
		
		// Unity rotation values are between -360 and +360, the turret rotation needs
		// 0-360 so i have to adjust them
		if ( turretRotation < 0.0f ) {
			turretRotation += 360.0f; 
		}
		else if ( turretRotation > 360 ) {
			turretRotation -= 360.0f;
		}	
		
		// Attention, y up is the turret TURN axis
		// sorting for turret axis positions
		if ( turretRotation > 45.0f && turretRotation <= 135.0f ) {
			turretDirection = GridDirection.XPositiv;
		}	
		else if ( turretRotation > 135.0f && turretRotation <= 225.0f ) {
			turretDirection = GridDirection.ZNegativ;
		} 
		else if ( turretRotation > 225.0f && turretRotation <= 315.0f ) {
			turretDirection = GridDirection.XNegativ;
		}
		else { 
			turretDirection = GridDirection.ZPositiv;
		}	
		
		// store current positions 
		saveData.turretRespawnDirection = turretDirection;
		initialize();
	}
	
	// needed to reinitialize itween when crane gets set back to active after losing its
	// animation target randomly
	public void initialize() {
		iTween.Init( turret_move );
	}
	
	
	// respawn function to restore positions/directions
	public void restoreSavedState ( NPCCraneSaveData saveData ) {	
		
		// stop all possible movements
		iTween.Stop( turret_move );
	
		// declaring all possible commands
		narrativeCallback = null;
		// After iTween.Stop the oncomplete never fires, so the busy flag and queued direction are
		// reset here; otherwise turn() would stay blocked.
		cachedTurretDirection = GridDirection.None;
		isTurning = false;
		
		// calculate rotation
		Quaternion turn = Quaternion.identity;
		turretDirection = saveData.turretRespawnDirection;
		switch( turretDirection ) {
			case GridDirection.XPositiv:
				turn.eulerAngles = new Vector3( 0, 90, 0 );
				break;
			case GridDirection.ZNegativ:
				turn.eulerAngles = new Vector3( 0, 180, 0 );
				break;
			case GridDirection.XNegativ:
				turn.eulerAngles = new Vector3( 0, 270, 0 );
				break;
			//else case is ZPositiv = 0 = Identity
		}
		
		// set up turret as resumed
		turret_trans.rotation = turn;
		initialize();
	}
	
	
	// function for storing the current positions of the crane at this point
	public void saveCurrentState(NPCCraneSaveData saveData) {
		// Mid-turn this stores the target direction, not the current angle.
		saveData.turretRespawnDirection = turretDirection;
	}
	
	
	// do not use update when not needed
	internal void Update () {
		// Runs only while a direction is queued, since alignTurretToWalk enables it when busy.
		// Once the running turn ends, the queued direction is applied and the component sleeps
		// again.
		if ( !isTurning && cachedTurretDirection != GridDirection.None ) {
			alignTurretToWalk( cachedTurretDirection );
			cachedTurretDirection = GridDirection.None;
			enabled = false;
		}
	}
	
	
	// function to start external triggered rotation, used in narrative events
	// only to be used for the crane turret not the base
	//
	// attention, this function rotates the turret as an object so the positive y axis is used
	// but as you can see, the value is positive, even when you should turn left. This is due to
	// the turret turning from the -z axis that is normal to a positive y axis. Rotation going this
	// way when rotation axis is positive y axis = clockwise
	internal bool turn ( RotationDirection rotationIntention ) {
		
		bool intentionResult = false;
		if ( !isTurning ) {
		
			float rotationAngle = 0.0f;
			
			// Positive angles turn clockwise seen from above, and the tracked direction steps
			// ZPositiv, XPositiv, ZNegativ, XNegativ. If it is None, the turret still turns but
			// the direction stays None.
			switch( rotationIntention ) {
				
				// clockwise
				case RotationDirection.Clock:
					rotationAngle = 90.0f;
					
					switch ( turretDirection ) {
						case GridDirection.ZPositiv:
							turretDirection = GridDirection.XPositiv;
							break;
						case GridDirection.XPositiv:
							turretDirection = GridDirection.ZNegativ;
							break;
						case GridDirection.ZNegativ:
							turretDirection = GridDirection.XNegativ;
							break;
						case GridDirection.XNegativ:
							turretDirection = GridDirection.ZPositiv;
							break;
					}
					break;
				
				// counterclockwise
				case RotationDirection.Counterclock:
					rotationAngle = -90.0f;
					
					switch ( turretDirection ) {
						case GridDirection.ZPositiv:
							turretDirection = GridDirection.XNegativ;
							break;
						case GridDirection.XPositiv:
							turretDirection = GridDirection.ZPositiv;
							break;
						case GridDirection.ZNegativ:
							turretDirection = GridDirection.XPositiv;
							break;
						case GridDirection.XNegativ:
							turretDirection = GridDirection.ZNegativ;
							break;
					}
					break;
				
				// turn around
				case RotationDirection.TurnAround:
					rotationAngle = 180.0f;
					
					switch ( turretDirection ) {
						case GridDirection.ZPositiv:
							turretDirection = GridDirection.ZNegativ;
							break;
						case GridDirection.XPositiv:
							turretDirection = GridDirection.XNegativ;
							break;
						case GridDirection.ZNegativ:
							turretDirection = GridDirection.ZPositiv;
							break;
						case GridDirection.XNegativ:
							turretDirection = GridDirection.XPositiv;
							break;
					}
					break;
			}

			// reset other conditions
			isTurning = true;
			intentionResult = true;
			
			// trigger rotation
			rotateTurret( rotationAngle );
		}	
		
		// True only if a rotation was started; false while another one is running.
		return intentionResult;
	}
	
	
	
	
	// used to reset the crane when walking has ended to its default position
	//
	// attention, this function rotates the turret as an object! So the
	// positive y axis is main axis, used for turning the turret around
	internal bool alignTurretToWalk ( GridDirection moveDirection ) {
		
		bool alignIntentionResult = false;
		// A request for the current direction does nothing. A request while busy is queued,
		// overwriting any earlier one, and returns false.
		if ( !isTurning && moveDirection != turretDirection ) {
			
			float rotationAngle = 0.0f;
			// Takes the shortest way: adjacent directions are 90 and opposite ones 180, with the
			// sign convention of turn(). For example, ZPositiv to XPositiv is +90.
			switch ( moveDirection ) {
				
				case GridDirection.ZPositiv:
					switch ( turretDirection ) {
						case GridDirection.XPositiv:
							rotationAngle = -90.0f;
							break;
						case GridDirection.XNegativ:
							rotationAngle = 90.0f;
							break;
						case GridDirection.ZNegativ:
							rotationAngle = 180.0f;
							break;
					}
					break;
				
				case GridDirection.XPositiv:
					switch ( turretDirection ) {
						case GridDirection.ZPositiv:
							rotationAngle = 90.0f;
							break;
						case GridDirection.XNegativ:
							rotationAngle = 180.0f;
							break;
						case GridDirection.ZNegativ:
							rotationAngle = -90.0f;
							break;
					}
					break;
				
				case GridDirection.ZNegativ:
					switch ( turretDirection ) {
						case GridDirection.XPositiv:
							rotationAngle = 90.0f;
							break;
						case GridDirection.XNegativ:
							rotationAngle = -90.0f;
							break;
						case GridDirection.ZPositiv:
							rotationAngle = 180.0f;
							break;
					}
					break;
				
				case GridDirection.XNegativ:
					switch ( turretDirection ) {
						case GridDirection.XPositiv:
							rotationAngle = 180.0f;
							break;
						case GridDirection.ZPositiv:
							rotationAngle = -90.0f;
							break;
						case GridDirection.ZNegativ:
							rotationAngle = 90.0f;
							break;
					}
					break;
			}
			
			// reset the flag on alignment results
			alignIntentionResult = true;
			
			// save chang of turret direction
			isTurning = true;
			turretDirection = moveDirection;
			
			// trigger rotation
			rotateTurret( rotationAngle );
		}
		else if ( moveDirection != turretDirection ) {
			cachedTurretDirection = moveDirection;
			enabled = true;
		}
		
		return alignIntentionResult;
	}
	
	
	
	//		GETTER / SETTER
	//

	
	// used to see if the cranes turret is triggered and rotating
	internal bool getTurretStatus() {
		return isTurning;
	}
		
	// used to see cranes turret direction
	internal GridDirection getTurretDirection() {
		return turretDirection;
	}
	
	// gets a callback from a narrated event
	internal void setNarrativeCallback( GenericCallback callback ) {
		// The first callback is kept until cleared; later ones are ignored while it is set.
		if ( narrativeCallback == null ) {
			narrativeCallback = callback;
		}
	}
	
	// used when a narrative behaviour is canceled and its callbacks need cleanup
	internal void clearNarrativeCallback() {
		narrativeCallback = null;
	}
	
	
	
	//		ROTATION ACTIONS
	//
	
	
	// starts rotation process
	internal void rotateTurret( float rotationAngle ) {	
		
		// Hashtable.Add throws on a duplicate key, so the reused table is emptied first.
		turretRotationHT.Clear();
		// iTween.RotateBy takes amounts in full turns: 90 degrees becomes 0.25.
		turretRotationHT.Add( "y", rotationAngle/360f );
		turretRotationHT.Add( "time", rotationSpeed );
		turretRotationHT.Add( "easetype", turretRotationEase );
		turretRotationHT.Add( "oncomplete", turretRotationDone );
		// The completion message goes to this object, which holds setTurretRotationDone, rather
		// than to turret_move.
		turretRotationHT.Add( "oncompletetarget", gameObject );
		iTween.RotateBy( turret_move, turretRotationHT );
	}
	
	
	
	
	// is called after turret rotating process has completed its action
	private void setTurretRotationDone() {
		isTurning = false;
		// The callback is not cleared here, so it fires after every later rotation until it is
		// cleared or restored.
		if ( narrativeCallback != null ) {
			narrativeCallback();
		}
	}
}
