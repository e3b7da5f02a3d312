/*
 * Runs a drone repair station. A drone that enters the trigger and is not DarkOne is linked to the
 * station. If that drone is Broken and the station is powered, any open door is closed, the repair
 * animation plays, and three coroutines put the drone into Repairing, then back to Free, and
 * reopen the doors set to open in the "After" fields. If the station is unpowered, checkStay
 * remembers the waiting drone, and setPowered(true) later starts the same sequence.
 * updateRespawnSetup, respawn and the file methods snapshot, reapply, save and load the power and
 * door states.
 */
using UnityEngine;
using System.Collections;

public class SwitchableDroneRepair : SwitchablePattern, SwitchRespawnInterface {

	public enum DoorState {open, closed}

	public bool modifiedRespawn = true;
	
	//durations of door timers
	private float repairDuration = 4.8f;
	/// <summary>
	/// Equal to repairDuration, so the drone is freed and the doors reopen at about the same moment
	/// after closing.
	/// </summary>
	private float closedDuration = 4.8f;
	/// <summary>
	/// The drone is put into Repairing this long after the doors start closing.
	/// </summary>
	private float droneAnimDelay = 0.64f;
	/// <summary>
	/// The "Before" states are applied by initialize. The "After" states pick which doors
	/// doorTimerReopen opens when a repair ends.
	/// </summary>
	public DoorState doorAStatusBefore;
	public DoorState doorAStatusAfter = DoorState.closed;
	public DoorState doorBStatusBefore = DoorState.closed;
	public DoorState doorBStatusAfter;
	
	//variables for the door motiin and animation transitions
	public GameObject doorA;
	public GameObject doorB;
	public Collider entryA_collider;
	public Collider entryB_collider;
	public GameObject repairAnimHolder_anim;
	private Transform doorATrans;
	private Transform doorBTrans;
	private NPCDroneControlAnchor droneAnchorControl;
	private NPCDroneControlBrain droneBrainControl;
	private Animation animationRepair;
	/// <summary>
	/// True while a broken drone waits inside an unpowered station. setPowered(true) consumes it.
	/// </summary>
	private bool checkStay;
	/// <summary>
	/// Set while doors are tweening. respawn reads it to decide whether the door tweens must be
	/// stopped.
	/// </summary>
	private bool isTweening;
	/// <summary>
	/// Set by respawn so that pending timer coroutines do nothing when they wake. Only
	/// doorTimerReopen clears it again.
	/// </summary>
	private bool interruptTimers;
	/// <summary>
	/// Tracked door states, updated by initialize and rotateDoor. updateRespawnSetup snapshots
	/// them.
	/// </summary>
	private DoorState doorAStatusCurrent;
	private DoorState doorBStatusCurrent;
	//capsulation variables for respawns and restoring from file
	private DoorState storedDoorAStatus;
	private DoorState storedDoorBStatus;
	private bool storedIsPowered;
	private float rotationDelay;
	/// <summary>
	/// Closed is the identity rotation. Awake sets the open rotation to 90 degrees about y.
	/// initialize assigns these as absolute rotations, while the tweens rotate by relative amounts.
	/// </summary>
	private Quaternion doorClosedRotation = Quaternion.identity;
	private Quaternion doorOpenRotation = Quaternion.identity;
	private string rotationAOpenName = "doorARotateOpen";
	private string rotationBOpenName = "doorBRotateOpen";
	private string rotationACloseName = "doorARotateClose";
	private string rotationBCloseName = "doorBRotateClose";
	private float rotationAngle = 90f;
	private float rotationSpeed = 0.9f;
	private iTween.EaseType rotationEase = iTween.EaseType.linear;
	private Hashtable rotationAOpenHT = new Hashtable();
	private Hashtable rotationACloseHT = new Hashtable();
	private Hashtable rotationBOpenHT = new Hashtable();
	private Hashtable rotationBCloseHT = new Hashtable();
	
	public Renderer[] energyGlows;
	public bool achievement;
	
	// Use this for initialization
	internal void Awake () {
		animationRepair = repairAnimHolder_anim.animation;
		doorATrans = doorA.transform;
		doorBTrans = doorB.transform;
		iTween.Init(doorA);
		iTween.Init(doorB);
		rotationAOpenHT.Add("name", rotationAOpenName);
		// iTween's RotateBy takes amounts as fractions of a full turn, so 90/360 = 0.25 gives a
		// quarter turn. The close tables use -0.25 to turn back.
		rotationAOpenHT.Add("y", rotationAngle/360);
		rotationAOpenHT.Add("time", rotationSpeed);
		rotationAOpenHT.Add("delay", rotationDelay);
		rotationAOpenHT.Add("easetype", rotationEase);
		rotationACloseHT.Add("name", rotationACloseName);
		rotationACloseHT.Add("y", (-rotationAngle)/360);
		rotationACloseHT.Add("time", rotationSpeed);
		rotationACloseHT.Add("delay", rotationDelay);
		rotationACloseHT.Add("easetype", rotationEase);
		rotationBOpenHT.Add("name", rotationBOpenName);
		rotationBOpenHT.Add("y", rotationAngle/360);
		rotationBOpenHT.Add("time", rotationSpeed);
		rotationBOpenHT.Add("delay", rotationDelay);
		rotationBOpenHT.Add("easetype", rotationEase);
		rotationBCloseHT.Add("name", rotationBCloseName);
		rotationBCloseHT.Add("y", (-rotationAngle)/360);
		rotationBCloseHT.Add("time", rotationSpeed);
		rotationBCloseHT.Add("delay", rotationDelay);
		rotationBCloseHT.Add("easetype", rotationEase);
		doorOpenRotation.eulerAngles = new Vector3(0, rotationAngle, 0);
		
		
		// No initial state is applied while a saved file loads. In that case restoreFromFileData
		// fills the stored fields, and respawn is what applies them.
		if(!Common.savedFileLoad)
		{
			initialize(isPowered);
			updateRespawnSetup();
		}
	}
	
	/// <summary>
	/// Snaps both doors to their "Before" states with no tween. An open door disables its entry
	/// collider, and a closed one enables it. Then it resets the idle animation and applies power
	/// to the glows and switchableState.
	/// </summary>
	void initialize(bool powered)
	{
		//initial door status
			if(doorAStatusBefore == DoorState.open)
			{
				entryA_collider.enabled = false;
				doorATrans.rotation = doorOpenRotation;
			}
			else if(doorAStatusBefore == DoorState.closed)
			{
				entryA_collider.enabled = true;
				doorATrans.rotation = doorClosedRotation;
			}
			if(doorBStatusBefore == DoorState.open)
			{
				entryB_collider.enabled = false;
				doorBTrans.rotation = doorOpenRotation;
			}
			else if(doorBStatusBefore == DoorState.closed)
			{
				entryB_collider.enabled = true;
				doorBTrans.rotation = doorClosedRotation;
			}
		isTweening = false;
		doorAStatusCurrent = doorAStatusBefore;
		doorBStatusCurrent = doorBStatusBefore;
		// At speed 200 the "still" clip reaches its pose almost immediately.
		animationRepair["still"].speed = 200f;
		animationRepair.Play("still");
		
		if(powered)
		{
			switchableState = SwitchableStatus.On;
			foreach(Renderer glow in energyGlows)
			{
				glow.enabled = true;
			}
		}
		else
		{
			switchableState = SwitchableStatus.Off;
			foreach(Renderer glow in energyGlows)
			{
				glow.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Aborts any repair in progress. Pending coroutines see interruptTimers, and running tweens
	/// are stopped and iTween is re-initialised on both doors. The stored snapshot is then copied
	/// back into the "Before" fields, so initialize restores power and doors as they were at the
	/// last updateRespawnSetup.
	/// </summary>
	public void respawn()
	{
		interruptTimers = true;
		animationRepair.Stop();
		if(isTweening == true)
		{	
			iTween.Stop(doorA);
			iTween.Stop(doorB);
			iTween.Init(doorA);
			iTween.Init(doorB);
		}
		isPowered = storedIsPowered;
		doorAStatusBefore = storedDoorAStatus;
		doorBStatusBefore = storedDoorBStatus;
		initialize(isPowered);
	}
	
	public void updateRespawnSetup()
	{
		storedIsPowered = isPowered;
		storedDoorAStatus = doorAStatusCurrent;
		storedDoorBStatus = doorBStatusCurrent;
	}
	
	/// <summary>
	/// Saves the stored snapshot, not the live state, so a save reflects the last checkpoint taken
	/// by updateRespawnSetup.
	/// </summary>
	public void translateToFileData(LevelSaveData levelData, int index)
	{
		levelData.repairsPowered[index] = storedIsPowered;
		
		switch(storedDoorAStatus)
		{
		case DoorState.open:
			levelData.repairsAOpen[index] = true;
			break;
		case DoorState.closed:
			levelData.repairsAOpen[index] = false;
			break;
		}
		
		switch(storedDoorBStatus)
		{
		case DoorState.open:
			levelData.repairsBOpen[index] = true;
			break;
		case DoorState.closed:
			levelData.repairsBOpen[index] = false;
			break;
		}
	}
	
	public void restoreFromFileData(LevelSaveData levelData, int index)
	{
		storedIsPowered = levelData.repairsPowered[index];
		
		if(levelData.repairsAOpen[index])
		{
			storedDoorAStatus = DoorState.open;
		}
		else
		{
			storedDoorAStatus = DoorState.closed;
		}
		
		if(levelData.repairsBOpen[index])
		{
			storedDoorBStatus = DoorState.open;
		}
		else
		{
			storedDoorBStatus = DoorState.closed;
		}
	}
	
	public void activateTrigger(bool triggerActive){
		collider.enabled = triggerActive;
	}
	
	/// <summary>
	/// Forgets the drone and any pending powered restart. Unlike OnTriggerExit, it does not unlink
	/// the drone brain.
	/// </summary>
	internal void resetTrigger()
	{
		checkStay = false;
		droneBrainControl = null;
		droneAnchorControl = null;
	}
	
	override protected void setPowered(bool powered)
	{
		isPowered = powered;
		if(!powered)
		{
			foreach(Renderer glow in energyGlows)
			{
				glow.enabled = false;
			}
		}
		else
		{
			foreach(Renderer glow in energyGlows)
			{
				glow.enabled = true;
			}
			//switch powered from off to on
			if(checkStay)
			{
				checkStay = false;
				Vector3 dronePosition = droneBrainControl.getBasePosition();
				// Float modulo means the repair restarts only when the drone's base position lies
				// on multiples of 5 in x and z. For example, (10, y, 15) passes and (10.5, y, 15)
				// does not. checkStay is already cleared in both cases, so a failed check needs
				// the drone to re-enter.
				if(dronePosition.x%5 == 0 && dronePosition.z%5 == 0)
				{
					//totally restart of station functions
					isTweening = true;
					interruptTimers = false;
					//close door
					if(doorAStatusCurrent == DoorState.open)
					{
						entryA_collider.enabled = true;
						rotateDoor(1, DoorState.closed);
					}
					if(doorBStatusCurrent == DoorState.open)
					{
						entryB_collider.enabled = true;
						rotateDoor(2, DoorState.closed);
					}
					//start drone repair process
					StartCoroutine(droneTimerAnimStart());
					//repair done and reopening within how many seconds
					StartCoroutine(repairTimerFinish());
					StartCoroutine(doorTimerReopen());
					//start repair animation
					animationRepair.Play("repairing");
				}
			}
		}
	}
	
	/// <summary>
	/// doorNumber 1 is door A and 2 is door B. Any other number does nothing. The tracked state
	/// changes at once, before the tween finishes.
	/// </summary>
	void rotateDoor(int doorNumber, DoorState intendedState)
	{
		switch(doorNumber)
		{
		case 1:
			switch (intendedState)
			{
			case DoorState.open:
				iTween.RotateBy(doorA, rotationAOpenHT);
				doorAStatusCurrent = DoorState.open;
				break;
			case DoorState.closed:
				iTween.RotateBy(doorA, rotationACloseHT);
				doorAStatusCurrent = DoorState.closed;
				break;
			}
			break;
		case 2:
			switch (intendedState)
			{
			case DoorState.open:
				iTween.RotateBy(doorB, rotationBOpenHT);
				doorBStatusCurrent = DoorState.open;
				break;
			case DoorState.closed:
				iTween.RotateBy(doorB, rotationBCloseHT);
				doorBStatusCurrent = DoorState.closed;
				break;
			}
			break;
		}
	}
	
	
	/// <summary>
	/// After repairDuration, unless interrupted, it aims the drone's turret and frees it. This
	/// happens only if the drone is still inside, because OnTriggerExit nulls the anchor reference.
	/// </summary>
	internal IEnumerator repairTimerFinish()
	{
		yield return new WaitForSeconds(repairDuration);
		if(!interruptTimers ){
			isTweening = false;
			//reset anchor state
			if(droneAnchorControl != null )
			{
				droneBrainControl.adjustTurret();
				droneBrainControl.setDroneMode(DroneMode.Free);
			}
		}
	}
	
	internal IEnumerator droneTimerAnimStart()
	{
		yield return new WaitForSeconds(droneAnimDelay);
		if(!interruptTimers && droneAnchorControl != null )
		{
			droneBrainControl.setDroneMode(DroneMode.Repairing);
		}
	}
	
	/// <summary>
	/// After closedDuration it opens only the doors whose "After" state is open, and only if a
	/// drone is still linked. When interrupted, it instead clears interruptTimers for the next
	/// cycle.
	/// </summary>
	internal IEnumerator doorTimerReopen()
	{
		yield return new WaitForSeconds(closedDuration);
		if(!interruptTimers ){
			isTweening = true;
			//open door
			if(droneAnchorControl != null )
			{
				if(doorAStatusAfter == DoorState.open)
				{
					entryA_collider.enabled = false;
					rotateDoor(1, DoorState.open);
				}
				if(doorBStatusAfter == DoorState.open)
				{
					entryB_collider.enabled = false;
					rotateDoor(2, DoorState.open);
				}
			}
		}
		else
		{
			interruptTimers = false;
		}
	}
	
	/// <summary>
	/// Only colliders on the drone children layer that carry an NPCDroneControlAnchor count.
	/// DarkOne drones are dropped by nulling the anchor. Every other drone is linked to this
	/// station even when it is not Broken, but only a Broken one starts a repair.
	/// </summary>
	void OnTriggerEnter(Collider enteringCollider)
	{
		GameObject enteringObject = enteringCollider.gameObject;
		if(enteringObject.layer == LayersAndTags.droneChildrenLayer)
		{
			droneAnchorControl = enteringObject.GetComponent<NPCDroneControlAnchor>();
			if(droneAnchorControl != null && droneAnchorControl.droneType == DroneType.DarkOne)
			{
				droneAnchorControl = null;
			}
			if(droneAnchorControl != null)
			{
				droneBrainControl = (NPCDroneControlBrain)droneAnchorControl.getDroneBrainControl();
				droneBrainControl.setConnectedRapairStation(this);
				if(droneBrainControl.droneMode == DroneMode.Broken)
				{
					if (isPowered)
					{
						//switch the state of the repair station
						checkStay = false;
						isTweening = true;
						interruptTimers = false;
						//close door
						if(doorAStatusCurrent == DoorState.open)
						{
							entryA_collider.enabled = true;
							rotateDoor(1, DoorState.closed);
						}
						if(doorBStatusCurrent == DoorState.open)
						{
							entryB_collider.enabled = true;
							rotateDoor(2, DoorState.closed);
						}
						//start drone repair process
						StartCoroutine(droneTimerAnimStart());
						//repair done and reopening within how many seconds
						StartCoroutine(repairTimerFinish());
						StartCoroutine(doorTimerReopen());
						//start repair animation
						animationRepair.Play("repairing");
						
						// The achievement is unlocked only on this direct powered path, not when
						// repair starts from setPowered.
						if(achievement)
						{
							ManagerAchievements.UnlockAchievement(ManagerAchievements.ID_DroneMechanic);
						}
					}
					else
					{
						checkStay = true;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Unlinks the drone in both directions and cancels a pending powered restart. Repair
	/// coroutines keep running, but they skip their drone calls once the anchor is null.
	/// </summary>
	void OnTriggerExit(Collider leavingCollider)
	{
		GameObject leavingObject = leavingCollider.gameObject;
		if(leavingObject.layer == LayersAndTags.droneChildrenLayer && droneAnchorControl != null)
		{
			checkStay = false;
			droneBrainControl.setConnectedRapairStation(null);
			droneBrainControl = null;
			droneAnchorControl = null;
		}
	}
}
