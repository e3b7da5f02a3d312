/*
 * Swings a bridge between a flat open pose and a raised closed pose (90 degrees about local x)
 * with iTween rotations, and iTween calls fixBridgeStatus when each swing ends. bridgeState is
 * where the bridge is or where it is heading, while cachedBridgeStatus is the last target asked
 * for. A switch that arrives while the trigger volume is occupied, or while the bridge is
 * mid-swing, only records the target. OnTriggerExit or fixBridgeStatus replays it later. Respawn
 * and save data share storedIsClosed, which updateRespawnSetup takes from bridgeState.
 */
using UnityEngine;
using System.Collections;

class SwitchableBridgeExtend : SwitchablePattern, SwitchRespawnInterface
{
	//bridge parts
	GameObject bridge_move;
	Transform bridge_trans;
	
	//movement speed
	iTween.EaseType moveEase = iTween.EaseType.easeInOutQuad;
	/// <summary>
	/// Method name iTween sends to bridge_move when a tween finishes; it must match fixBridgeStatus
	/// exactly, or the opening and closing states never settle.
	/// </summary>
	string moveDone = "fixBridgeStatus";
	float moveSpeed = 1.0f;
		
	//variables for determining if bridge is blocked
	bool isBlocked = false;
	enum BridgeStatus { closed, closing, open, opening }
	BridgeStatus bridgeState;
	/// <summary>
	/// Target the bridge should end at; it differs from bridgeState while a request is pending or a
	/// tween is running.
	/// </summary>
	BridgeStatus cachedBridgeStatus;
	
	//unique inspector options
	public bool startsClosed;
	
	//respawn storage
	bool storedIsClosed;
	
	//blocker
	public Collider moveBlockCollider;
	
	//glow
	public Renderer[] glows;
	
	//audio
	public AudioSource audioDoorCloses;
	public AudioSource audioDoorOpens;
	public bool soundOn = false;
	
	//hashtable
	Hashtable moveHT = new Hashtable();


	void Awake()
	{
		bridge_trans = transform;
		bridge_move = gameObject;
		storedIsClosed = startsClosed;
		
		// Skipped while Common.savedFileLoad is set; in that case only respawn, through
		// storedIsClosed, sets the starting pose.
		if(!Common.savedFileLoad)
			initialize(storedIsClosed);
	}
	
	void initialize(bool closed)
	{
		if(!closed)
		{
			bridgeState = BridgeStatus.open;
			cachedBridgeStatus = BridgeStatus.open;
		
			moveBlockCollider.enabled = false;
			
			Quaternion localRotation = Quaternion.identity;
			bridge_trans.localRotation = localRotation;		
		}
		else
		{
			bridgeState = BridgeStatus.closed;
			cachedBridgeStatus = BridgeStatus.closed;
			
			moveBlockCollider.enabled = true;
			
			Quaternion localRotation = Quaternion.identity;
			// The closed pose is a 90 degree pitch; the ±0.25 steps in rotateBridge are quarter
			// turns (0.25 × 360 = 90) between this pose and identity.
			localRotation.eulerAngles = new Vector3(90,0,0);
			bridge_trans.localRotation = localRotation;
		}
		
		iTween.Init(bridge_move);	
	}
	
	public void respawn()
	{
		// Stopping the tween first keeps a pending oncomplete from running fixBridgeStatus against
		// the reset state.
		iTween.Stop(bridge_move);
		
		if(soundOn){
			audioDoorCloses.Stop();
			audioDoorOpens.Stop();
		}
	
		isBlocked = false;
		
		initialize(storedIsClosed);
	}
	
	public void updateRespawnSetup()
	{
		// A bridge that is still opening counts as open, so a snapshot taken mid-swing stores the
		// direction of travel.
		if((bridgeState == BridgeStatus.open)|(bridgeState == BridgeStatus.opening))
			storedIsClosed = false;
		else
			storedIsClosed = true;
	}

	public void translateToFileData(LevelSaveData levelData, int index)
	{
		levelData.bridgesRaiseClosed[index] = storedIsClosed;
	}
	
	public void restoreFromFileData(LevelSaveData levelData, int index)
	{
		storedIsClosed = levelData.bridgesRaiseClosed[index];
	}
	
	
	internal override void switchOn()
	{
		setBridgeAnimation(true);
	}
	
	internal override void switchOff()
	{
		setBridgeAnimation(false);
	}	
	
			
	void OnTriggerEnter(Collider enteringCollider)
	{
		// Any collider in the trigger marks the bridge blocked; from then on setBridgeAnimation
		// only records requests.
		isBlocked = true;
	}
	
	
	void OnTriggerExit(Collider leavingCollider)
	{
		isBlocked = false;
	
		// Replays the target that was asked for while the bridge was blocked.
		if(bridgeState != cachedBridgeStatus)
		{

			switch (cachedBridgeStatus)
			{
				case BridgeStatus.open:
					setBridgeAnimation(true);
					break;
				case BridgeStatus.closed:
					setBridgeAnimation(false);
					break;
			}
		}
	}

	

	/// <summary>
	/// Starts a tween only when the bridge rests in the opposite state; a reversal mid-swing or a
	/// blocked request just updates cachedBridgeStatus for later replay. Example: switchOff during
	/// opening sets the target to closed, then fixBridgeStatus sees open != closed and calls
	/// setBridgeAnimation(false).
	/// </summary>
	void setBridgeAnimation(bool open)
	{
		if(!isBlocked)
		{
			if(open && bridgeState == BridgeStatus.closed)
			{
				if(soundOn)
					audioDoorCloses.Play();
					
				bridgeState = BridgeStatus.opening;
				cachedBridgeStatus = BridgeStatus.open;
					
				rotateBridge(false);
			}
			else if(!open && bridgeState == BridgeStatus.open)
			{
				if(soundOn)
					audioDoorCloses.Play();
					
				bridgeState = BridgeStatus.closing;
				cachedBridgeStatus = BridgeStatus.closed;
				
				rotateBridge(true);
				
				// The blocker turns on as soon as closing starts, but fixBridgeStatus turns it off
				// only after a full opening.
				moveBlockCollider.enabled = true;
			}
			else if(open && bridgeState == BridgeStatus.closing)
				cachedBridgeStatus = BridgeStatus.open;
			else if(!open && bridgeState == BridgeStatus.opening)
				cachedBridgeStatus = BridgeStatus.closed;
		}
		else
		{
			if(open)
				cachedBridgeStatus = BridgeStatus.open;
			else
				cachedBridgeStatus = BridgeStatus.closed;
		}
	}
	
	
	void rotateBridge(bool up)
	{
		float rotateAmount = 0;

		if(up)
			rotateAmount = 0.25f;
		else
			rotateAmount = -0.25f;
		
		// moveHT is reused for every tween, so it is cleared before being refilled.
		moveHT.Clear();
		moveHT.Add("x",rotateAmount);
		moveHT.Add("time",moveSpeed);
		moveHT.Add("easetype",moveEase);
		moveHT.Add("oncomplete",moveDone);
		moveHT.Add("oncompletetarget",bridge_move);
		iTween.RotateBy(bridge_move,moveHT);
	}
	
	
	void fixBridgeStatus()
	{
		if(bridgeState == BridgeStatus.opening)
			bridgeState = BridgeStatus.open;
		else if(bridgeState == BridgeStatus.closing)
			bridgeState = BridgeStatus.closed;
		
		// Replays a target that changed while the bridge was moving.
		if(bridgeState != cachedBridgeStatus)
		{	
			switch (cachedBridgeStatus)
			{
				case BridgeStatus.open:
					setBridgeAnimation(true);
					break;
				case BridgeStatus.closed:
					setBridgeAnimation(false);
					break;
			}
		}
		
		if(bridgeState == BridgeStatus.open)
			moveBlockCollider.enabled = false;
	}
}
