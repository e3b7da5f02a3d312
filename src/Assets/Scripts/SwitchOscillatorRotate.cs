/*
 * Runs a robot arm that keeps lifting, turning to its next contact position and lowering, and
 * switches on the conductor under the position it lands on. Update steps RoboArmStatus through
 * down, goUp, up and goDown. It uses the Once-mode arm animation to detect the end of each move,
 * and the pauseUp and pauseDown coroutines to wait between moves, while iTween turns the body
 * during the lift. switchOn starts the cycle; switchOff only requests a stop, which Update
 * completes once the arm rests. Respawn and save data keep the power state, whether a conductor
 * was being touched, and the position.
 */
using UnityEngine;
using System.Collections;

internal class SwitchOscillatorRotate : SwitchPattern, SwitchRespawnInterface
{
	internal enum RoboArmStatus
	{
		up,
		goDown,
		down,
		goUp
	}
	
	internal enum ContactArmPosition
	{
		c0,
		c90,
		c180
	}
	
	internal enum ContactPositions
	{
		c0,
		c0c90,
		c0c180,
		c0c90c180
	}
	
	/// <summary>
	/// Current contact position. It changes on each lift, and switchOff and the respawn snapshot
	/// both read it.
	/// </summary>
	public ContactArmPosition contactArmPos;
	/// <summary>
	/// Which positions the arm visits; with c0 alone it only lifts and lowers in place.
	/// </summary>
	public ContactPositions contactPositions = ContactPositions.c0c90;
	public SwitchCommandConductor conductor0;
	public SwitchCommandConductor conductor90;
	public SwitchCommandConductor conductor180;
	public Transform roboBody_turn;
	public Transform roboArm_anim;
	public float pauseArmUp = 0.3f;
	public float pauseArmDown = 1f;
	public float armAnimSpeed = 2f;
	public Renderer roboArmGlow;
	public AudioSource audioArmServo;
	private const string rotationName = "armRotateBy";
	private const float rotationSpeed = 0.4f;
	private const float rotationDelay = 0.2f;
	private const iTween.EaseType rotationEase = iTween.EaseType.easeOutQuad;
	private const string rotationComplete = "fixArmTurnStatus";
	/// <summary>
	/// Only ever set to true in this class. Together with pauseAnimation and shutDown, it gates the
	/// final power-down in Update.
	/// </summary>
	private bool armFixed = true;
	/// <summary>
	/// Turning direction for the three-position sweep: true goes 0, 90, 180 and false comes back
	/// 180, 90, 0.
	/// </summary>
	private bool armRotClock = true;
	/// <summary>
	/// Makes the disconnect and turn at the start of a lift happen once per lift. It is cleared on
	/// the first playing frame of goUp and set again when the arm lands.
	/// </summary>
	private bool doSwitchOff = true;
	/// <summary>
	/// Set by switchOff. The cycle runs on until the arm rests, and then Update powers the arm
	/// down.
	/// </summary>
	private bool shutDown = false;
	/// <summary>
	/// True while waiting between moves or while unpowered; Update leaves the arm state alone while
	/// it is set.
	/// </summary>
	private bool pauseAnimation = true;
	private RoboArmStatus roboArmStatus = RoboArmStatus.down;
	private GameObject roboBody;
	private Quaternion rotationC0 = Quaternion.identity;
	private Quaternion rotationC90 = Quaternion.identity;
	private Quaternion rotationC180 = Quaternion.identity;
	private Hashtable rotationHashTable = new Hashtable();
	private Animation animationRoboArm;
	private MachineryAddOnPattern signalAddOn;
	private bool storedIsPowered;
	private bool storedIsContacting;
	private ContactArmPosition storedArmPosition;



	internal override void Awake()
	{
		base.Awake();
		roboBody = roboBody_turn.gameObject;
		signalAddOn = GetComponent<MachineryAddOnPattern>();
		animationRoboArm = roboArm_anim.animation;
		// Once mode lets isPlaying turn false at the end of each move, which is how Update detects
		// that a lift or lowering has finished.
		animationRoboArm.wrapMode = WrapMode.Once;
		foreach (AnimationState animState in animationRoboArm) {
			// armAnimSpeed scales every clip; for example, 2 plays each move in half its authored
			// length.
			animState.speed = armAnimSpeed;
		}

		iTween.Init(roboBody);
		
		rotationC90.eulerAngles = new Vector3(0f, 90f, 0f);
		rotationC180.eulerAngles = new Vector3(0f, 180f, 0f);

		if (!Common.savedFileLoad) {
			initialize(isPowered, contactArmPos);
			// The position is stored here because updateRespawnSetup records it only while
			// connected.
			storedArmPosition = contactArmPos;
			updateRespawnSetup();
		}
	}
	
	private void initialize(bool powered, ContactArmPosition armPosition)
	{
		switch (armPosition) {
		case ContactArmPosition.c0:
			roboBody_turn.localRotation = rotationC0;
			armRotClock = true;
			break;
			
		case ContactArmPosition.c90:
			roboBody_turn.localRotation = rotationC90;
			armRotClock = true;
			break;
			
		case ContactArmPosition.c180:
			roboBody_turn.localRotation = rotationC180;
			armRotClock = false;
			break;
		}
		
		// Powering on clears pauseAnimation so the next Update starts a lift; powering off also
		// disables the component so Update stops running.
		if (!powered) {
			switchableState = SwitchableStatus.Off;
			roboArmGlow.enabled = false;
			enabled = false;
			pauseAnimation = true;
		} else {
			switchableState = SwitchableStatus.On;
			roboArmGlow.enabled = true;
			enabled = true;
			pauseAnimation = false;
		}
		
		// The add-on gets -1 when unpowered, and 0, 1 or 2 for c0, c90 or c180.
		if (signalAddOn != null) {
			if (!powered) {
				signalAddOn.reactOnState(-1);
			} else {
				switch (contactArmPos) {
				case ContactArmPosition.c0:
					signalAddOn.reactOnState(0);
					break;
					
				case ContactArmPosition.c90:
					signalAddOn.reactOnState(1);
					break;
					
				case ContactArmPosition.c180:
					signalAddOn.reactOnState(2);
					break;
				}
			}
		}
	}
	
	public void respawn()
	{
		// Everything in motion is halted first, so no running pause, turn or clip can change the
		// state restored below.
		StopAllCoroutines();
		iTween.Stop(roboBody);
		iTween.Init(roboBody);
		
		animationRoboArm.Stop();
		
		armFixed = true;
		doSwitchOff = true;
		shutDown = false;
		// Starting from down means the next powered Update begins a lift, and that lift turns the
		// arm on from the restored position.
		roboArmStatus = RoboArmStatus.down;
		
		isPowered = storedIsPowered;
		contactArmPos = storedArmPosition;

		// Only when the snapshot was powered and touching does the conductor under the stored
		// position get a true powered consequence. The other conductors, or all three otherwise,
		// get false.
		if (storedIsContacting && isPowered) {
			switch (storedArmPosition) {
			case ContactArmPosition.c0:
				if (conductor0 != null) conductor0.adjustPoweredConsequence(true);
				if (conductor90 != null) conductor90.adjustPoweredConsequence(false);
				if (conductor180 != null) conductor180.adjustPoweredConsequence(false);
				break;
				
			case ContactArmPosition.c90:
				if (conductor0 != null) conductor0.adjustPoweredConsequence(false);
				if (conductor90 != null) conductor90.adjustPoweredConsequence(true);
				if (conductor180 != null) conductor180.adjustPoweredConsequence(false);
				break;
				
			case ContactArmPosition.c180:
				if (conductor0 != null) conductor0.adjustPoweredConsequence(false);
				if (conductor90 != null) conductor90.adjustPoweredConsequence(false);
				if (conductor180 != null) conductor180.adjustPoweredConsequence(true);
				break;
			}
		} else {
			if (conductor0 != null) conductor0.adjustPoweredConsequence(false);
			if (conductor90 != null) conductor90.adjustPoweredConsequence(false);
			if (conductor180 != null) conductor180.adjustPoweredConsequence(false);
		}
		
		initialize(isPowered, contactArmPos);
	}
	
	public void updateRespawnSetup()
	{
		storedIsPowered = isPowered;
		// The position is recorded only while touching, so a snapshot taken mid-turn keeps the
		// last position where a conductor was on.
		if (switchState == SwitchStatus.connected) {
			storedIsContacting = true;
			storedArmPosition = contactArmPos;
		} else {
			storedIsContacting = false;
		}
	}
	
	public void translateToFileData(LevelSaveData levelData, int index)
	{
		levelData.oscillatorsPowered[index] = storedIsPowered;
		levelData.oscillatorContacting[index] = storedIsContacting;

		// Positions are stored as the angles 0, 90 or 180.
		switch (storedArmPosition) {
		case ContactArmPosition.c0:
			levelData.oscillatorAngles[index] = 0;
			break;
			
		case ContactArmPosition.c90:
			levelData.oscillatorAngles[index] = 90;
			break;
			
		case ContactArmPosition.c180:
			levelData.oscillatorAngles[index] = 180;
			break;
		}
	}

	public void restoreFromFileData(LevelSaveData levelData, int index)
	{
		storedIsPowered = levelData.oscillatorsPowered[index];
		storedIsContacting = levelData.oscillatorContacting[index];

		// Any other stored angle leaves storedArmPosition as it was.
		switch (levelData.oscillatorAngles[index]) {
		case 0:
			storedArmPosition = ContactArmPosition.c0;
			break;

		case 90:
			storedArmPosition = ContactArmPosition.c90;
			break;
			
		case 180:
			storedArmPosition = ContactArmPosition.c180;
			break;
		}
	}
	
	internal void Update()
	{
		// Nothing moves while the game is paused, and the shutdown check below is skipped too.
		if (!Common.pauseGame) {
			if (!pauseAnimation) {
				switch (roboArmStatus) {
				case RoboArmStatus.down:
					animationRoboArm.Play("goUp");
					roboArmStatus = RoboArmStatus.goUp;
					
					// With c0 alone there is no turn, so the add-on is told -1 on the lift and 0
					// on the lowering instead.
					if (contactPositions == ContactPositions.c0) {
						if (signalAddOn != null) signalAddOn.reactOnState(-1);
					}
					
					audioArmServo.Play();
					break;
					
				case RoboArmStatus.up:
					animationRoboArm.Play("goDown");
					roboArmStatus = RoboArmStatus.goDown;
					
					if (contactPositions == ContactPositions.c0) {
						if (signalAddOn != null) signalAddOn.reactOnState(0);
					}
					
					audioArmServo.Play();
					break;
					
				case RoboArmStatus.goDown:
					// Lowering has finished. The arm rests for pauseArmDown seconds and, unless a
					// stop was requested, connects to the conductor at its new position.
					if (!animationRoboArm.isPlaying) {
						roboArmStatus = RoboArmStatus.down;
						armFixed = true;
						pauseAnimation = true;
						StartCoroutine(pauseDown());
						
						if (!shutDown) {
							doSwitchOff = true;
							setSwitchStatus(SwitchStatus.connected);

							switch (contactArmPos) {
							case ContactArmPosition.c0:
								conductor0.switchOn();
								break;
								
							case ContactArmPosition.c90:
								conductor90.switchOn();
								break;
								
							case ContactArmPosition.c180:
								conductor180.switchOn();
								break;
							}
						}
					}
					break;
					
				case RoboArmStatus.goUp:
					// Lift has finished; the arm rests for pauseArmUp seconds before lowering.
					if (!animationRoboArm.isPlaying) {
						roboArmStatus = RoboArmStatus.up;
						armFixed = true;
						pauseAnimation = true;
						StartCoroutine(pauseUp());
					} else if (doSwitchOff) {
						doSwitchOff = false;
						setSwitchStatus(SwitchStatus.disconnected);
						
						switch (contactArmPos) {
						case ContactArmPosition.c0:
							conductor0.switchOff();
							break;
							
						case ContactArmPosition.c90:
							conductor90.switchOff();
							break;
							
						case ContactArmPosition.c180:
							conductor180.switchOff();
							break;
						}
						
						// Example for c0c90c180 starting at c0: successive lifts visit 90, 180,
						// 90, 0, 90, with armRotClock flipping at each end.
						switch (contactPositions) {
						case ContactPositions.c0c90:
							switch (contactArmPos) {
							case ContactArmPosition.c0:
								rotateArm(90f);
								contactArmPos = ContactArmPosition.c90;
								if (signalAddOn != null) signalAddOn.reactOnState(1);
								break;
								
							case ContactArmPosition.c90:
								rotateArm(-90f);
								contactArmPos = ContactArmPosition.c0;
								if (signalAddOn != null) signalAddOn.reactOnState(0);
								break;
							}
							break;
							
						case ContactPositions.c0c90c180:
							switch (contactArmPos) {
							case ContactArmPosition.c0:
								armRotClock = true;
								rotateArm(90f);
								contactArmPos = ContactArmPosition.c90;
								if (signalAddOn != null) signalAddOn.reactOnState(1);
								break;
							
							case ContactArmPosition.c90:
								if (armRotClock) {
									rotateArm(90f);
									contactArmPos = ContactArmPosition.c180;
									if (signalAddOn != null) signalAddOn.reactOnState(2);
								} else {
									rotateArm(-90f);
									contactArmPos = ContactArmPosition.c0;
									if (signalAddOn != null) signalAddOn.reactOnState(0);
								}
								break;
								
							case ContactArmPosition.c180:
								armRotClock = false;
								rotateArm(-90f);
								contactArmPos = ContactArmPosition.c90;
								if (signalAddOn != null) signalAddOn.reactOnState(1);
								break;
							}
							break;
							
						case ContactPositions.c0c180:
							switch (contactArmPos) {
							case ContactArmPosition.c0:
								rotateArm(180f);
								contactArmPos = ContactArmPosition.c180;
								if (signalAddOn != null) signalAddOn.reactOnState(2);
								break;
								
							case ContactArmPosition.c180:
								rotateArm(-180f);
								contactArmPos = ContactArmPosition.c0;
								if (signalAddOn != null) signalAddOn.reactOnState(0);
								break;
							}
							break;
						}
					}
					break;
				}
			}
			
			
			// A requested stop completes only when the arm is resting between moves; then the
			// component disables itself and reports Off.
			if (pauseAnimation && armFixed && shutDown) {
				enabled = false;
				setPowered(false);
				switchableState = SwitchableStatus.Off;
			}
		}
	}
	
	private void rotateArm(float rotationAngle)
	{
		rotationHashTable.Clear();
		rotationHashTable.Add("name", rotationName);
		// iTween RotateBy takes turns rather than degrees, so 90 becomes 0.25 of a turn. The turn
		// starts after 0.2 s and lasts 0.4 s with ease-out.
		rotationHashTable.Add("y", rotationAngle / 360f);
		rotationHashTable.Add("time", rotationSpeed);
		rotationHashTable.Add("delay", rotationDelay);
		rotationHashTable.Add("easetype", rotationEase);
		rotationHashTable.Add("oncomplete", rotationComplete);
		rotationHashTable.Add("oncompletetarget", this.gameObject);
		
		iTween.RotateBy(roboBody, rotationHashTable);
		
	}
	
	private void fixArmTurnStatus()
	{

	}
	
	internal IEnumerator pauseUp()
	{
		yield return new WaitForSeconds(pauseArmUp);
		pauseAnimation = false;
	}
	
	internal IEnumerator pauseDown()
	{
		yield return new WaitForSeconds(pauseArmDown);
		pauseAnimation = false;
	}
	
	internal override void switchOn()
	{
		// Unlike initialize, this also clears shutDown, so a stop that is still pending is
		// cancelled.
		setPowered(true);
		switchableState = SwitchableStatus.On;
		roboArmGlow.enabled = true;
		enabled = true;
		shutDown = false;
		pauseAnimation = false;
	}
	
	internal override void switchOff()
	{
		roboArmGlow.enabled = false;
		// The conductor is cut at once, but the arm keeps cycling until Update sees it resting,
		// and it does not reconnect on landing.
		shutDown = true;
		
		switch (contactArmPos) {
		case ContactArmPosition.c0:
			conductor0.switchOff();
			break;
			
		case ContactArmPosition.c90:
			conductor90.switchOff();
			break;
			
		case ContactArmPosition.c180:
			conductor180.switchOff();
			break;
		}
		
		if (signalAddOn != null) signalAddOn.reactOnState(-1);
	}
}
