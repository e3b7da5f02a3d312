/*
 * Slides two mirrored door blades along local x between open and closed marks; the left blade's
 * marks are the negated marks of the right. setDoorAnimation sets the destinations and state and
 * enables the component. Update then moves the blades each frame through animateDoor, settles the
 * state and disables itself once the left blade reports no further movement. Audio is requested
 * through doPlayAudio and started on the next Update according to the door state. Respawn and save
 * data share storedIsOpen.
 */
using UnityEngine;

class SwitchableDoorSlideSide : SwitchablePattern, SwitchRespawnInterface
{
	enum Blade { left, right };
	enum DoorStatus { closed, closing, open, opening }
	DoorStatus doorState;
	
	//door moving parts
	public float doorSpeed = 13.0f;

	/// <summary>
	/// Destination x of each blade for the current move; initialize sets them to the end opposite
	/// the pose it places.
	/// </summary>
	float doorLeftDestX;
	float doorRightDestX;		
	
	float doorLeftX;
	float doorRightX;		
	
	//unique inspector options
	public bool isOpen = false;
	
	//respawn storage
	bool storedIsOpen;
		
	//unity inspector setting door positions
	public Transform doorBladeLeft;
	public Transform doorBladeRight;
	
	public Transform openPositionRight;
	public Transform closedPositionRight;
	
	float doorLeftOpenX;
	float doorLeftClosedX;
	
	float doorRightOpenX;
	float doorRightClosedX;
	
	//stop door
	public Collider moveBlockCollider;
	Collider entryBlocker;
	
	//blocking detection
	bool doorBlocked = false;
	
	//audio
	public AudioSource audioDoorCloses;
	public AudioSource audioDoorOpens;
	public bool soundOn = false;
	bool doPlayAudio;
	bool isPlayingAudio;
	
	
	void Awake()
	{
		doorRightOpenX = openPositionRight.localPosition.x;
		doorRightClosedX = closedPositionRight.localPosition.x;
		
		// Mirrored marks: a right open mark at x = 2 gives the left blade an open x of -2.
		doorLeftOpenX = -doorRightOpenX;
		doorLeftClosedX = -doorRightClosedX;
		
		// The left blade starts mirrored from the right blade's current x.
		doorBladeLeft.localPosition = new Vector3(-doorBladeRight.localPosition.x,doorBladeRight.localPosition.y,doorBladeRight.localPosition.z);
		
		// entryBlocker is an alias for the inspector's moveBlockCollider.
		entryBlocker = moveBlockCollider;
		
		if(!Common.savedFileLoad)
		{
			initialize(isOpen);
			// Captures the starting state as the first respawn snapshot.
			updateRespawnSetup();
		}
	}
	
	
	void initialize(bool open)
	{
		if(!open)
		{
			doorState = DoorStatus.closed;
			
			doorLeftDestX = doorLeftOpenX;
			doorRightDestX = doorRightOpenX;
			
			entryBlocker.enabled = true;
			
			doorBladeLeft.localPosition = new Vector3(doorLeftClosedX,doorBladeLeft.localPosition.y,doorBladeLeft.localPosition.z);
			doorBladeRight.localPosition = new Vector3(doorRightClosedX,doorBladeRight.localPosition.y,doorBladeRight.localPosition.z);
		}
		else
		{
			doorState = DoorStatus.open;
		
			doorLeftDestX = doorLeftClosedX;
			doorRightDestX = doorRightClosedX;
			
			entryBlocker.enabled = false;
			
			doorBladeLeft.localPosition = new Vector3(doorLeftOpenX,doorBladeLeft.localPosition.y,doorBladeLeft.localPosition.z);
			doorBladeRight.localPosition = new Vector3(doorRightOpenX,doorBladeRight.localPosition.y,doorBladeRight.localPosition.z);
		}
	}
	
	public void respawn()
	{
		// Disabling the component stops Update before the pose is reset.
		enabled = false;
		
		audioDoorCloses.Stop();
		audioDoorOpens.Stop();
		
		doorBlocked = false;
		doPlayAudio = false;
		isPlayingAudio = false;
		
		initialize(storedIsOpen);
	}
	
	
	public void updateRespawnSetup()
	{
		// A door that is still opening counts as open.
		if((doorState == DoorStatus.open)|(doorState == DoorStatus.opening))
			storedIsOpen = true;
		else
			storedIsOpen = false;
	}

	public void translateToFileData(LevelSaveData levelData, int index)
	{
		levelData.slideTripleOpen[index] = storedIsOpen;
	}
	
	public void restoreFromFileData(LevelSaveData levelData, int index)
	{
		storedIsOpen = levelData.slideTripleOpen[index];
	}
	
	
	void Update()
	{
		// Current blade positions, which animateDoor reads as its starting points.
		doorLeftX = doorBladeLeft.localPosition.x;
		doorRightX = doorBladeRight.localPosition.x;

		
		float leftDistance = (doorLeftDestX - doorLeftX);
		float rightDistance = (doorRightDestX - doorRightX);
		
		bool doorMoved = false;
		
		if(leftDistance != 0)
		{
			// Only the left blade's result decides whether movement continues.
			doorMoved = animateDoor(leftDistance, Blade.left);
		}
		
		if(leftDistance != 0)
		{
			animateDoor(rightDistance, Blade.right);
		}
		
		// Once movement stops, the in-between state resolves and the component disables itself
		// until the next switch.
		if(doorMoved == false)
		{
			if(doorState == DoorStatus.opening)
			{
				doorState = DoorStatus.open;
			}
			else if (doorState == DoorStatus.closing)
			{
				doorState = DoorStatus.closed;
			}
		
			enabled = false;
		}
		
		
		if(soundOn)
		{
			// Handles a pending audio request: any playing clip stops and the clip for the current
			// direction starts. If the door is neither opening nor closing, the request stays set.
			if(doPlayAudio)
			{
				if(audioDoorCloses.isPlaying)
					audioDoorCloses.Stop();
				else if(audioDoorOpens.isPlaying)
					audioDoorOpens.Stop();
				
				switch (doorState)
				{
					case DoorStatus.opening:
						audioDoorOpens.Play();
						isPlayingAudio = true;
						doPlayAudio = false;
						break;
					case DoorStatus.closing:
						audioDoorCloses.Play();
						isPlayingAudio = true;
						doPlayAudio = false;
						break;
					default:
						break;
				}
			}
			else
			{
				isPlayingAudio = false;
			}
			
			// Cuts the clip once the door has settled in either end state.
			if(isPlayingAudio && (doorState == DoorStatus.closed || doorState == DoorStatus.open))
			{
				if(audioDoorCloses.isPlaying)
					audioDoorCloses.Stop();
				
				if(audioDoorOpens.isPlaying)
					audioDoorOpens.Stop();
				
				isPlayingAudio = false;
			}
		}
		
		
	}
	
	
	/// <summary>
	/// Speed is doorSpeed divided by the remaining distance, so it grows as the blade nears its
	/// target. For example, doorSpeed 13 and distance 0.5 give 26 units per second. Returns true
	/// while the left blade is still moving; positions past the destination snap to it.
	/// </summary>
	bool animateDoor(float distance, Blade animatedBlade)
	{
		switch (animatedBlade)
		{
			case Blade.left:
				float leftSpeed = doorSpeed/distance;
					
				// Speeds beyond ±100 are zeroed; with doorSpeed 13 that happens once the remaining
				// distance is under 0.13.
				if((leftSpeed > 100)||(leftSpeed < -100))
					leftSpeed = 0;
			
				float doorLeftNewX = doorLeftX + leftSpeed * Time.deltaTime;
				
				// While closing, the left blade moves toward larger x; an overshoot snaps to the
				// destination and reports that movement is done.
				if(!doorBlocked && (doorState == DoorStatus.closing) && (doorLeftNewX > doorLeftDestX))
				{
					doorBladeLeft.localPosition = new Vector3(doorLeftDestX,doorBladeLeft.localPosition.y,doorBladeLeft.localPosition.z);
					return false;
				}
				else if(!doorBlocked && doorState == DoorStatus.closing)
				{
					doorBladeLeft.localPosition = new Vector3(doorLeftNewX,doorBladeLeft.localPosition.y,doorBladeLeft.localPosition.z);
					return true;
				}
				else if(doorState == DoorStatus.closing)
					return true; // blocked: still closing, not closed
				
				// While opening, the left blade moves toward smaller x.
				if((doorState == DoorStatus.opening) && (doorLeftNewX < doorLeftDestX))
				{
					doorBladeLeft.localPosition = new Vector3(doorLeftDestX,doorBladeLeft.localPosition.y,doorBladeLeft.localPosition.z);
					return false;
				}
				else if (doorState == DoorStatus.opening)
				{
					doorBladeLeft.localPosition = new Vector3(doorLeftNewX,doorBladeLeft.localPosition.y,doorBladeLeft.localPosition.z);
					return true;
				}
				break;
			case Blade.right:
				float rightSpeed = doorSpeed/distance;
			
				if((rightSpeed > 100)||(rightSpeed < -100))
					rightSpeed = 0;
				
				float doorRightNewX = doorRightX + rightSpeed * Time.deltaTime;
				
				// The right blade moves the other way, toward smaller x while closing; while
				// blocked during closing it stays where it is.
				if(!doorBlocked && (doorState == DoorStatus.closing) && (doorRightNewX < doorRightDestX))
				{
					doorBladeRight.localPosition = new Vector3(doorRightDestX,doorBladeRight.localPosition.y,doorBladeRight.localPosition.z);
				}
				else if(!doorBlocked && doorState == DoorStatus.closing)
				{
					doorBladeRight.localPosition = new Vector3(doorRightNewX,doorBladeRight.localPosition.y,doorBladeRight.localPosition.z);
				}
				
				if((doorState == DoorStatus.opening) && (doorRightNewX > doorRightDestX))
				{
					doorBladeRight.localPosition = new Vector3(doorRightDestX,doorBladeRight.localPosition.y,doorBladeRight.localPosition.z);
				}
				else if (doorState == DoorStatus.opening)
				{
					doorBladeRight.localPosition = new Vector3(doorRightNewX,doorBladeRight.localPosition.y,doorBladeRight.localPosition.z);
				}
				break;		
		}
		
		// The right blade's path always ends here.
		return false;
	}


	internal override void switchOn()
	{
		setDoorAnimation(true);
	}
	
	internal override void switchOff()
	{
		setDoorAnimation(false);
	}

	void OnTriggerEnter(Collider enteringCollider)
	{
		doorBlocked = true;
	}
	
	
	void OnTriggerExit(Collider leavingCollider)
	{
		doorBlocked = false;
	}


	/// <summary>
	/// Reversal mid-move is allowed: the destinations flip and the blades head back from where they
	/// are. entryBlocker turns on when closing starts and off when opening starts.
	/// </summary>
	void setDoorAnimation(bool open)
	{
		if(open && (doorState == DoorStatus.closed || doorState == DoorStatus.closing))
		{	
			doorLeftDestX = doorLeftOpenX;
			doorRightDestX = doorRightOpenX;
			
			doorState = DoorStatus.opening;
			
			entryBlocker.enabled = false;
		}
		else if (!open && (doorState == DoorStatus.open || doorState == DoorStatus.opening))
		{
			doorLeftDestX = doorLeftClosedX;
			doorRightDestX = doorRightClosedX;
			
			doorState = DoorStatus.closing;
			
			entryBlocker.enabled = true;
		}
		
		// Audio and Update are requested on every call, even when the state did not change.
		doPlayAudio = true;
		
		enabled = true;
	}
}
