/*
 * Operates a bridge of one of two kinds: Folding swings 90 degrees about local x, and Extending
 * slides 3.5 units along z between closedPosition and openPosition. Each switch request first
 * overwrites cachedBridgeStatus. An iTween then starts only if the bridge rests in the opposite
 * state and the trigger volume is clear. fixBridgeStatus, called by iTween on completion, settles
 * the state and replays any target that changed meanwhile; OnTriggerExit replays it once the
 * volume empties. Respawn and save data keep both the closed flag and whether the bridge was
 * blocked.
 */
using UnityEngine;
using System.Collections;


class SwitchableBridgeRaise : SwitchablePattern, SwitchRespawnInterface
{
	//bridge moving parts
	GameObject bridge_move;
	Transform bridge_trans;
	/// <summary>
	/// The bridge's own collider, which acts as the blocking trigger; on Extending bridges it is
	/// enabled only while the bridge is fully open.
	/// </summary>
	Collider triggerCollider;
	
	public enum BridgeType {
		Folding,
		Extending
	}
	
	//bridge type
	public BridgeType bridgeType;
	
	//movement speed
	public float tweenSpeed = 1.0f;
	iTween.EaseType tweenEase = iTween.EaseType.easeInOutQuad;
	/// <summary>
	/// Method name iTween sends on completion; it must match fixBridgeStatus.
	/// </summary>
	string tweenDone = "fixBridgeStatus";
	
	//animation hashtable
	Hashtable tweenHT = new Hashtable();
	
	//bridge state vars
	bool isBlocked = false;
	enum BridgeStatus { closed, closing, open, opening }
	BridgeStatus bridgeState;
	BridgeStatus cachedBridgeStatus;
	
	
	//unique inspector options
	public bool startsClosed;
	
	//respawn storage
	bool storedIsClosed;
	/// <summary>
	/// Blocked flag captured by updateRespawnSetup and restored on respawn, so requests stay
	/// deferred when something was left in the trigger.
	/// </summary>
	bool storedBlocked;
	
	//move blocker
	public Collider moveBlockCollider;
	
	//glow objects
	public Renderer[] glows;
	
	//extended match positions
	public Transform closedPosition;
	public Transform openPosition;
	
	//audio
	public AudioSource audioDoorCloses;
	public AudioSource audioDoorOpens;
	public bool soundOn = false;

	void Awake()
	{
		bridge_trans = transform;
		bridge_move = gameObject;
		triggerCollider = collider;
		
		storedIsClosed = startsClosed;
		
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
			
			if(bridgeType == BridgeType.Extending)
				triggerCollider.enabled = true;
	
			switch (bridgeType)
			{
				case BridgeType.Folding:
					Quaternion localRotation = Quaternion.identity;
					bridge_trans.localRotation = localRotation;
					break;
				case BridgeType.Extending:
					// Without an openPosition the bridge keeps whatever position it already has.
					if(openPosition != null)
						bridge_trans.position = openPosition.position;
					break;
			}			
		}
		else
		{
			bridgeState = BridgeStatus.closed;
			cachedBridgeStatus = BridgeStatus.closed;	
			
			moveBlockCollider.enabled = true;
		
			if(bridgeType == BridgeType.Extending)
				triggerCollider.enabled = false;
			
			switch (bridgeType)
			{
				case BridgeType.Folding:
					Quaternion localRotation = Quaternion.identity;
					localRotation.eulerAngles = new Vector3(90,0,0);
					bridge_trans.localRotation = localRotation;
					break;
				case BridgeType.Extending:
					if(closedPosition != null)
						bridge_trans.position = closedPosition.position;
					break;
			}
		}
		
		iTween.Init(bridge_move);
	}
	
	public void respawn()
	{
		iTween.Stop(bridge_move);
	
		if(soundOn){
			audioDoorCloses.Stop();
			audioDoorOpens.Stop();
		}
		// Unlike the rest of the reset, the blocked flag is restored from the snapshot rather than
		// cleared.
		isBlocked = storedBlocked;
		
		initialize(storedIsClosed);
	}
	
	public void updateRespawnSetup()
	{	
		// Takes the requested target rather than the physical state, so a pending request is what
		// gets stored.
		if((cachedBridgeStatus == BridgeStatus.open)|(cachedBridgeStatus == BridgeStatus.opening))
			storedIsClosed = false;
		else
			storedIsClosed = true;
		
		storedBlocked = isBlocked;
	}

	public void translateToFileData(LevelSaveData levelData, int index)
	{
		levelData.bridgesRaiseClosed[index] = storedIsClosed;
		levelData.bridgeRaiseBlocked[index] = storedBlocked;
	}
	
	public void restoreFromFileData(LevelSaveData levelData, int index)
	{
		storedIsClosed = levelData.bridgesRaiseClosed[index];
		storedBlocked = levelData.bridgeRaiseBlocked[index];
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
		isBlocked = true;
	}
	
	
	void OnTriggerExit(Collider leavingCollider)
	{
		isBlocked = false;
	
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
	
	
	void setBridgeAnimation(bool doOpen)
	{
		// Recorded before the blocking check, so every request is kept for replay, including
		// blocked requests and requests made mid-tween.
		if(doOpen)
			cachedBridgeStatus = BridgeStatus.open;
		else
			cachedBridgeStatus = BridgeStatus.closed;
		
		if(!isBlocked)
		{
			// Otherwise a tween starts only from rest in the opposite state; other cases rely on
			// the target recorded above.
			if(doOpen && bridgeState == BridgeStatus.closed)
			{
				if(soundOn)
					audioDoorCloses.Play();
					
				bridgeState = BridgeStatus.opening;

				switch (bridgeType)
				{
					case BridgeType.Folding:
						rotateBridge(false);
						break;
					case BridgeType.Extending:
						moveBridge(true);
						break;
				}
			}
			else if(!doOpen && bridgeState == BridgeStatus.open)
			{
				if(soundOn)
					audioDoorCloses.Play();
					
				bridgeState = BridgeStatus.closing;
				
				// An Extending bridge's trigger turns off as soon as it starts closing.
				if(bridgeType == BridgeType.Extending)
					triggerCollider.enabled = false;
				
				switch (bridgeType)
				{
					case BridgeType.Folding:
						rotateBridge(true);
						break;
					case BridgeType.Extending:
						moveBridge(false);
						break;
				}
				
				// The blocker turns on at the start of closing but only turns off after a
				// completed opening with nothing pending.
				moveBlockCollider.enabled = true;
			}
		}
	}
	
	void fixBridgeStatus()
	{
		if(bridgeState == BridgeStatus.opening)
			bridgeState = BridgeStatus.open;
		else if(bridgeState == BridgeStatus.closing)
			bridgeState = BridgeStatus.closed;
		
		//before I opened bridge, handled blocking case, but need to force the fix anyway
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
		else if(bridgeState == BridgeStatus.open)
		{
			moveBlockCollider.enabled = false;
		
			if(bridgeType == BridgeType.Extending)
				triggerCollider.enabled = true;
		}
	}
	
	
	void rotateBridge(bool up)
	{
		float rotateAmount = 0;

		if(up)
			rotateAmount = 0.25f;
		else
			rotateAmount = -0.25f;
		
		tweenHT.Clear();
		tweenHT.Add("x",rotateAmount);
		tweenHT.Add("time",tweenSpeed);
		tweenHT.Add("easetype",tweenEase);
		tweenHT.Add("oncomplete",tweenDone);
		tweenHT.Add("oncompletetarget",bridge_move);
		iTween.RotateBy(bridge_move,tweenHT);
	}
	
	
	void moveBridge(bool extend)
	{
		// Extending moves -3.5 along z and retracting negates it; for example, moveBridge(false)
		// gives moveDist = 3.5.
		float moveDist = -3.5f;
		
		if(!extend)
			moveDist = -moveDist;
		
		// tweenHT is shared with rotateBridge, so it is cleared before each tween.
		tweenHT.Clear();
		tweenHT.Add("z",moveDist);
		tweenHT.Add("time",tweenSpeed);
		tweenHT.Add("easetype", tweenEase);
		tweenHT.Add("oncomplete", tweenDone);
		tweenHT.Add("oncompletetarget", bridge_move);
		
		iTween.MoveBy(bridge_move,tweenHT);
	}
}
