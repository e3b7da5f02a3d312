/*
 * Moves a beam emitter back and forth along a rail in steps of GRID_FLOAT units. Awake derives the
 * rail axis and its sign from the rail end markers, and picks the starting direction. Each Update
 * moves the cannon toward axisDestination; on arrival it either stops, if a shutdown is pending,
 * or reverses at a rail end and sets the next destination one step ahead. The destination and
 * direction are snapshotted for respawn and saved with the power state, the direction coded 1 to
 * 4.
 */
using UnityEngine;

class SwitchableBeamEmitterMove:SwitchableBeamEmitter
{
	public float moveSpeed=4.0f;
	public bool animateWheels=true;
	/// <summary>
	/// Wheel spin in degrees per second per unit of moveSpeed; the default speed of 4 gives 160.
	/// </summary>
	const float speedTranslate=40.0f;
	public bool inversedMovement;
	public bool inversedWeelRotation;
	public bool instantStop;
	
	public Transform railStart_trans;
	public Transform railEnd_trans;
	public Transform wheelA_trans;
	public Transform wheelB_trans;
	
	Transform cannon_trans;
	
	Vector3 cannonStart;
	Vector3 railStart;
	Vector3 railEnd;
	float rotationSpeed;
	bool shutDown;
	
	//----------------------
	float axisDestination;
	GridDirection railDirection=GridDirection.ZPositiv;
	GridDirection moveDirection;
	/// <summary>
	/// Length of one movement step along the rail axis.
	/// </summary>
	float GRID_FLOAT=5.0f;
	
	float storedAxisPosition;
	GridDirection storedMoveDirection=GridDirection.ZPositiv;
	
	internal override void Awake() 
	{
		cannon_trans=this.gameObject.transform;
		cannonStart=cannon_trans.position;
		railStart=railStart_trans.position;
		railEnd=railEnd_trans.position;
		
		if(wheelA_trans==null || wheelB_trans==null)
		{
			animateWheels=false;
		}
		
		// The larger of the X and Z offsets picks the axis. Example: start (0,0,0) and end
		// (3,0,20) give ZPositiv.
		if(Mathf.Abs(railEnd.x-railStart.x)>Mathf.Abs(railEnd.z-railStart.z))
		{
			if(railEnd.x-railStart.x>0f)
				railDirection=GridDirection.XPositiv;
			else
				railDirection=GridDirection.XNegativ;
		}
		else
		{
			if(railEnd.z-railStart.z>0f)
				railDirection=GridDirection.ZPositiv;
			else
				railDirection=GridDirection.ZNegativ;
		}
		
		//-----------------------------
		storedMoveDirection=railDirection;
		
		// With inversed movement the cannon first heads toward the rail start.
		if(inversedMovement)
		{
			switch(railDirection)
			{
			case GridDirection.ZPositiv:
				storedMoveDirection=GridDirection.ZNegativ;
			break;
			case GridDirection.XPositiv:
				storedMoveDirection=GridDirection.XNegativ;
			break;
			case GridDirection.ZNegativ:
				storedMoveDirection=GridDirection.ZPositiv;
			break;
			case GridDirection.XNegativ:
				storedMoveDirection=GridDirection.XPositiv;
			break;
			}
		}
		
		// The stored axis position is the starting coordinate, so the first destination is the
		// current position; the first Update arrives at once and then sets a real step.
		if(storedMoveDirection==GridDirection.XPositiv || storedMoveDirection==GridDirection.XNegativ)
		{
			storedAxisPosition=cannon_trans.position.x;
		}
		else
		{
			storedAxisPosition=cannon_trans.position.z;
		}
		
		//------------------------------
		if(animateWheels)
		{
			if(!inversedWeelRotation)
				rotationSpeed=moveSpeed*speedTranslate;
			else
				rotationSpeed=-moveSpeed*speedTranslate;
		}
		
		base.Awake();
	}
	
	protected override void initialize(bool powered)
	{
		//Restore last known move direction
		moveDirection=storedMoveDirection;
		
		//Current cannon axis destination (set from stored position)
		axisDestination=storedAxisPosition;
		
		// An unpowered cannon stays still with Update off until switchOn re-enables it.
		if(powered)
		{
			this.enabled=true;
			shutDown=false;
		}
		else
		{
			this.enabled=false;
			shutDown=true;
		}
		
		base.initialize(powered);
	}
	
	public override void respawn()
	{
		//Restore stored position
		if(railDirection==GridDirection.XPositiv || railDirection==GridDirection.XNegativ)
			cannon_trans.position=new Vector3(storedAxisPosition,0f,cannonStart.z);
		else
			cannon_trans.position=new Vector3(cannonStart.x,0f,storedAxisPosition);
		
		base.respawn();		
	}
	
	public override void updateRespawnSetup()
	{
		base.updateRespawnSetup();		
		
		// The step destination is snapshotted rather than the current position, so respawn places
		// the cannon on a grid stop.
		storedAxisPosition=axisDestination;
		storedMoveDirection=moveDirection;
	}
	
	public override void translateToFileData(LevelSaveData levelData,int index)
	{
		levelData.emittersMovePowered[index]=storedIsPowered;
		levelData.emittersMoveAxisPos[index]=storedAxisPosition;
		
		switch(storedMoveDirection)
		{
		case GridDirection.ZPositiv:
			levelData.emittersMoveDirection[index]=1;
		break;
		case GridDirection.XPositiv:
			levelData.emittersMoveDirection[index]=2;
		break;
		case GridDirection.ZNegativ:
			levelData.emittersMoveDirection[index]=3;
		break;
		case GridDirection.XNegativ:
			levelData.emittersMoveDirection[index]=4;
		break;			
		}
	}
	
	public override void restoreFromFileData(LevelSaveData levelData,int index)
	{
		storedIsPowered=levelData.emittersMovePowered[index];
		storedAxisPosition=levelData.emittersMoveAxisPos[index];
		
		// An unknown code leaves storedMoveDirection as it was.
		switch(levelData.emittersMoveDirection[index])
		{
		case 1:
			storedMoveDirection=GridDirection.ZPositiv;
		break;
		case 2:
			storedMoveDirection=GridDirection.XPositiv;
		break;
		case 3:
			storedMoveDirection=GridDirection.ZNegativ;
		break;
		case 4:
			storedMoveDirection=GridDirection.XNegativ;
		break;	
		}
	}
	
	internal override void switchOn()
	{
		base.switchOn();
		this.enabled=true;
		shutDown=false;
	}
	
	internal override void switchOff()
	{
		base.switchOff();
		
		// Without instantStop the cannon finishes its current step, and Update halts it on
		// arrival.
		if(instantStop)
		{
			this.enabled=false;			
		}
		else
		{
			shutDown=true;
		}
	}
	
	//Update is called once per frame
	void Update()
	{
		// While the game is paused the cannon holds its position and the wheels stay still.
		if(!Common.pauseGame)
		{
			bool directionReachable=moveCannon(moveDirection);

			//run cycle
			if(directionReachable)
			{
				if(shutDown)
				{
					this.enabled=false;
				}
				else
				{
					// Reversal is checked before the next destination is set, so a cannon at the
					// rail end steps back the other way.
					checkRailArrival(cannon_trans.position,moveDirection);					
					setAxisDestination(moveDirection);
				}
			}
		}
	}
	
	bool moveCannon(GridDirection direction)
	{	
		if(animateWheels)
		{
			// Wheels spin forward for positive directions and backward for negative ones.
			if(direction==GridDirection.ZPositiv || direction==GridDirection.XPositiv)
			{
				wheelA_trans.Rotate(rotationSpeed*Time.deltaTime,0f,0f);
				wheelB_trans.Rotate(rotationSpeed*Time.deltaTime,0f,0f);
			}
			else
			{
				wheelA_trans.Rotate(-rotationSpeed*Time.deltaTime,0f,0f);
				wheelB_trans.Rotate(-rotationSpeed*Time.deltaTime,0f,0f);
			}
		}
		
		//--------------------------------
		float current=0f;
		
		switch(direction)
		{
			case GridDirection.ZPositiv:
				current=cannon_trans.position.z+moveSpeed*Time.deltaTime;
				
				// An overshoot is clamped. Example: z 14.95 at speed 4 over a 0.02 s frame gives
				// 15.03, past 15, so z becomes 15 and arrival is reported.
				if(current>=axisDestination)
				{
					cannon_trans.position=new Vector3(cannonStart.x,0f,axisDestination);
					return true;
				}
				
				cannon_trans.position=new Vector3(cannonStart.x,0f,current);
				
				return false;
			
			case GridDirection.XPositiv:
				current=cannon_trans.position.x+moveSpeed*Time.deltaTime;
				
				if(current>=axisDestination)
				{
					cannon_trans.position=new Vector3(axisDestination,0f,cannonStart.z);
					return true;
				}
				
				cannon_trans.position=new Vector3(current,0f,cannonStart.z);
				
				return false;
			
			case GridDirection.ZNegativ:
				current=cannon_trans.position.z-moveSpeed*Time.deltaTime;
				
				if(current<=axisDestination)
				{
					cannon_trans.position=new Vector3(cannonStart.x,0f,axisDestination);
					return true;
				}
				
				cannon_trans.position=new Vector3(cannonStart.x,0f,current);
				
				return false;
			
			case GridDirection.XNegativ:
				current=cannon_trans.position.x-moveSpeed*Time.deltaTime;
				
				if(current<=axisDestination)
				{
					cannon_trans.position=new Vector3(axisDestination,0f,cannonStart.z);
					return true;
				}
				
				cannon_trans.position=new Vector3(current,0f,cannonStart.z);
				
				return false;	
			
			default:
			
				return false;
		}
	}
	
	bool checkRailArrival(Vector3 currentPos,GridDirection currentMoveDirection)
	{
		// Rail start and end swap roles when the rail runs in a negative direction: on a ZNegativ
		// rail, moving toward +Z reverses at railStart.
		switch(currentMoveDirection)
		{
			case GridDirection.ZPositiv:
				if(railDirection==GridDirection.ZPositiv)
				{	
					if(currentPos.z>=railEnd.z)
					{
						moveDirection=GridDirection.ZNegativ;
						return true;
					}
				}
				else if(railDirection==GridDirection.ZNegativ)
				{
					if(currentPos.z>=railStart.z)
					{						
						moveDirection=GridDirection.ZNegativ;
						return true;
					}
				}
			break;
			
			case GridDirection.XPositiv:
				if(railDirection==GridDirection.XPositiv)
				{	
					if(currentPos.x>=railEnd.x)
					{
						moveDirection=GridDirection.XNegativ;
						return true;
					}
				}
				else if(railDirection==GridDirection.XNegativ)
				{
					if(currentPos.x>=railStart.x)
					{
						moveDirection=GridDirection.XNegativ;
						return true;
					}
				}
			break;
			
			case GridDirection.ZNegativ:
				if(railDirection==GridDirection.ZPositiv)
				{	
					if(currentPos.z<=railStart.z)
					{
						moveDirection=GridDirection.ZPositiv;
						return true;
					}
				}
				else if(railDirection==GridDirection.ZNegativ)
				{
					if(currentPos.z<=railEnd.z)
					{
						moveDirection=GridDirection.ZPositiv;
						return true;
					}
				}
			break;
			
			case GridDirection.XNegativ:
				if(railDirection==GridDirection.XPositiv)
				{	
					if(currentPos.x<=railStart.x)
					{
						moveDirection=GridDirection.XPositiv;
						return true;
					}
				}
				else if(railDirection==GridDirection.XNegativ)
				{
					if(currentPos.x<=railEnd.x)
					{
						moveDirection=GridDirection.XPositiv;
						return true;
					}
				}
			break;
		}
		
		return false;
	}
	
	void setAxisDestination(GridDirection direction)
	{
		// The next stop is one GRID_FLOAT step from the snapped position, along the direction that
		// checkRailArrival may just have flipped.
		switch(moveDirection)
		{
		case GridDirection.ZPositiv:
			axisDestination=cannon_trans.position.z+GRID_FLOAT;
		break;
		case GridDirection.XPositiv:
			axisDestination=cannon_trans.position.x+GRID_FLOAT;
		break;
		case GridDirection.ZNegativ:
			axisDestination=cannon_trans.position.z-GRID_FLOAT;
		break;
		case GridDirection.XNegativ:
			axisDestination=cannon_trans.position.x-GRID_FLOAT;
		break;
		}
	}	
}
