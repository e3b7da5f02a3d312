/*
 * Turns a beam turret 90 degrees at a time on a timer, switching its beam off during each turn and
 * back on shortly after. Update starts a turn when readyToRotate is set. iTween rotates the object
 * and then calls fixTurnStatus, whose two coroutines re-arm the beam after beamActivationDelay and
 * the next turn after timeBetweenRotations. rotationStep tracks the position within the chosen
 * range, bouncing between 0 and the range limit, and is passed to an optional signal add-on, which
 * gets -1 when unpowered. Only the power state is snapshotted and saved.
 */
using System.Collections;
using UnityEngine;

class SwitchableBeamEmitterRotate:SwitchPattern,SwitchRespawnInterface
{
	public enum RotRange
	{
		R90,
		R180,
		R270,
		R360,
	}
	
	/// <summary>
	/// Step limits per range. A full turn uses 0, which means the step is never counted and the
	/// turret keeps turning one way.
	/// </summary>
	const int rotationStep90=1;
	const int rotationStep180=2;
	const int rotationStep270=3;
	const int rotationStep360=0;
	
	enum EmitterState
	{
		Activated,
		PendingActivation,
		Deactivated,
	}
	
	const string rotationName="cannonRotateBy";
	const float rotationSpeed=0.4f;
	const float rotationDelay=0.2f;
	const iTween.EaseType rotationEase=iTween.EaseType.easeOutQuad;
	const string rotationComplete="fixTurnStatus";
	
	public RotRange rotationRange;
	public RotationDirection rotationStartDirection=RotationDirection.Clock;
	public Renderer baseEnergy_glow;
	public Renderer turretEnergy_glow;
	public float timeBetweenRotations=3f;
	public float beamActivationDelay=0.2f;
	
	Quaternion initialRotation=Quaternion.identity;	
	public AudioSource audioTurnServo;
	
	GameObject turret_turn;
	
	MachineryAddOnPattern signalAddOn;
	BeamEmitterControl emitterControl;
	/// <summary>
	/// Activated means the beam is on, PendingActivation means it should come back after the turn,
	/// and Deactivated means power is off.
	/// </summary>
	EmitterState emitterState;
	
	/// <summary>
	/// Starts true so that the first powered Update begins a turn at once.
	/// </summary>
	bool readyToRotate=true;
	bool readyToBeam=false;
	
	Hashtable rotationHashTable=new Hashtable();
	
	int rotationStep;
	int rotationStepMax;
	RotationDirection rotationCurrentDirection;
	
	bool storedIsPowered=true;
	
	public bool debug;
	
	internal override void Awake()
	{
		//------------fetch important data
		base.Awake();
		turret_turn=this.gameObject;
		signalAddOn=this.GetComponent<MachineryAddOnPattern>();
		emitterControl=this.GetComponent<BeamEmitterControl>();
		
		initialRotation=turret_turn.transform.rotation;
		
		//fixe check step---------------
		switch(rotationRange)
		{
		case RotRange.R90:
			rotationStepMax=rotationStep90;
		break;
		case RotRange.R180:
			rotationStepMax=rotationStep180;
		break;
		case RotRange.R270:
			rotationStepMax=rotationStep270;
		break;
		case RotRange.R360:
			rotationStepMax=rotationStep360;
		break;		
		}
		
		if(!Common.savedFileLoad)
		{
			initialize(emitterControl.enabled);
			updateRespawnSetup();	
		}
	}
	
	void initialize(bool powered)
	{
		//---------------
		rotationCurrentDirection=rotationStartDirection;
		rotationStep=0;
		
		// A counterclockwise start counts down from the limit, so the step stays within 0 and the
		// maximum.
		if(rotationCurrentDirection==RotationDirection.Counterclock)
		{
			rotationStep=rotationStepMax;
		}			
		
		//ON/OFF-----
		if(signalAddOn!=null)
		{
			// The add-on gets -1 when there is no power, otherwise the current step.
			if(!isPowered)
			{
				signalAddOn.reactOnState(-1);		
			}
			else
			{
				signalAddOn.reactOnState(rotationStep);
			}
		}
		
		if(powered)
		{
			switchableState=SwitchableStatus.On;
			setPowered(true);
			emitterState=EmitterState.Activated;
			this.enabled=true;
			
			baseEnergy_glow.enabled=true;
			turretEnergy_glow.enabled=true;
		}
		else
		{
			switchableState=SwitchableStatus.Off;
			setPowered(false);
			emitterState=EmitterState.Deactivated;
			this.enabled=false;
			
			baseEnergy_glow.enabled=false;
			turretEnergy_glow.enabled=false;
		}
		
		//-----			
		iTween.Init(turret_turn);
	}
	
	public void respawn()
	{
		readyToRotate=true;
		readyToBeam=false;
		
		emitterControl.deactivateBeam();
		
		// Any running turn and pending timers are stopped before the rotation is reset, so no
		// earlier callback or timer re-arms the turret.
		iTween.Stop(turret_turn);
		StopAllCoroutines();
		
		turret_turn.transform.rotation=initialRotation;
		
		isPowered=storedIsPowered;
		initialize(isPowered);
	}
	
	public void updateRespawnSetup()
	{
		storedIsPowered=isPowered;
	}
	
	public void translateToFileData(LevelSaveData levelData,int index)
	{
		levelData.emittersRotPowered[index]=storedIsPowered;
	}
	
	public void restoreFromFileData(LevelSaveData levelData,int index)
	{
		storedIsPowered=levelData.emittersRotPowered[index];
	}
	
	void Update()
	{
		if(!Common.pauseGame)
		{
			if(readyToRotate)
			{
				//Deactivate BeamEmitter
				if(emitterState==EmitterState.Activated)
				{
					// The beam goes dark before the turn and is marked to come back afterward.
					emitterControl.deactivateBeam();
					emitterState=EmitterState.PendingActivation;
					turretEnergy_glow.enabled=false;
				}
				
				readyToBeam=false;
				
				readyToRotate=false;
				rotateCannon();
			}
			else if(readyToBeam)
			{
				// Only a beam shut for a turn is re-enabled; a Deactivated beam stays off.
				if(emitterState==EmitterState.PendingActivation)
				{
					emitterState=EmitterState.Activated;
					emitterControl.enabled=true;
					turretEnergy_glow.enabled=true;
				}
			}
		}
	}
	
	void rotateCannon()
	{
		float destination=0.0f;
		
		switch(rotationCurrentDirection)
		{
		case RotationDirection.Clock:
			// Example for R180 starting clockwise: the steps go 0, 1, 2, then the direction flips
			// and they go 1, 0, then flip again, so the turret swings between two ends 180 degrees
			// apart.
			destination=90f;
			
			if(rotationStepMax!=rotationStep360)
			{
				rotationStep+=1;
				
				if(rotationStep==rotationStepMax)
				{
					rotationCurrentDirection=RotationDirection.Counterclock;
				}
			}
			
			
		break;
		case RotationDirection.Counterclock:
			destination=-90f;
			
			if(rotationStepMax!=rotationStep360)
			{
				rotationStep-=1;
				
				if(rotationStep==0)
				{
					rotationCurrentDirection=RotationDirection.Clock;
				}
			}
		break;
		}
		
		rotationHashTable.Clear();
		rotationHashTable.Add("name",rotationName);
		// iTween RotateBy takes fractions of a full turn, so 90 degrees becomes 0.25.
		rotationHashTable.Add("y",destination/360f);
		rotationHashTable.Add("time",rotationSpeed);
		rotationHashTable.Add("delay",rotationDelay);
		rotationHashTable.Add("easetype",rotationEase);
		// When the turn ends, iTween calls fixTurnStatus on the turret object.
		rotationHashTable.Add("oncomplete",rotationComplete);
		rotationHashTable.Add("oncompletetarget",turret_turn);
		
		iTween.RotateBy(turret_turn,rotationHashTable);
		
		//sound
		audioTurnServo.PlayDelayed(rotationDelay);
		
		//signal
		if(signalAddOn!=null)
		{
			signalAddOn.reactOnState(rotationStep);
		}
	}
	
	void fixTurnStatus()
	{
		// With the defaults, the beam returns 0.2 s after the turn and the next turn starts 3 s
		// after it.
		StartCoroutine(rotationPauseTimer());
		StartCoroutine(beamActivationDelayTimer());
	}
	
	IEnumerator rotationPauseTimer()
	{
		
		yield return new WaitForSeconds(timeBetweenRotations);
		
		readyToRotate=true;

	}
	
	IEnumerator beamActivationDelayTimer()
	{
		
		yield return new WaitForSeconds(beamActivationDelay);
		
		// Skipped if a new turn has already begun, which happens when timeBetweenRotations is not
		// longer than beamActivationDelay.
		if(!readyToRotate)
		{
			readyToBeam=true;
		}
	}
	
	internal override void switchOn()
	{
		setPowered(true);
		switchableState=SwitchableStatus.On;
		baseEnergy_glow.enabled=true;
		
		if(emitterState==EmitterState.Deactivated)
		{
			// If the beam timer has already fired, the beam returns at once; otherwise Update
			// restores it once readyToBeam is set.
			if(readyToBeam)
			{
				emitterState=EmitterState.Activated;
				emitterControl.enabled=true;
				turretEnergy_glow.enabled=true;
			}
			else		
			{
				emitterState=EmitterState.PendingActivation;
			}
		}
		
		this.enabled=true;
		
		//------------------signal
		if(signalAddOn!=null)
		{
			signalAddOn.reactOnState(rotationStep);	
		}
	}
	
	internal override void switchOff()
	{
		if(switchableState==SwitchableStatus.On)
		{
			setPowered(false);
			switchableState=SwitchableStatus.Off;
			// With Update off, no new turn starts while the turret is unpowered.
			this.enabled=false;
			
			if(emitterState!=EmitterState.Deactivated)
			{
				emitterState=EmitterState.Deactivated;
				emitterControl.deactivateBeam();
				
				baseEnergy_glow.enabled=false;
				turretEnergy_glow.enabled=false;
			}
			
			//------------------signal
			if(signalAddOn!=null)
			{
				signalAddOn.reactOnState(-1);	
			}
		}
	}
	
	
}
