/*
 * Docks drones into a socket and drives its switchables from that docking. A drone entering the
 * trigger is seated at once if the socket is powered, or remembered through checkStay until
 * setPowered(true) seats it. The switchables turn on only through connectSocket, or through a
 * later power-on while a drone is seated. Losing power or the drone leaving undocks it and
 * switches everything off. The respawn snapshot keeps the power state and moves a seated drone's
 * respawn point onto the socket.
 */
using UnityEngine;

public class SwitchDroneSocket : SwitchPattern, SwitchRespawnInterface
{
	public SwitchablePattern[] switchables;
	public Renderer energyWireInputGlow;
	public bool soundOn;
	public AudioSource audioPowerOn;

	/// <summary>
	/// Anchor and brain of the drone now in the trigger. Both are null when no drone is there, and
	/// the brain is only ever fetched through the anchor.
	/// </summary>
	private NPCDroneControlAnchor droneAnchorControl;
	private NPCDroneControlBrain droneBrainControl;
	private bool isSeated;
	/// <summary>
	/// Set when a usable drone entered while the socket was unpowered, so that a later power-on can
	/// dock it.
	/// </summary>
	private bool checkStay;
	private bool storedIsPowered;

	internal override void Awake()
	{
		base.Awake();

		if (!Common.savedFileLoad) {
			initialize(isPowered);
			updateRespawnSetup();
		}
	}
	
	private void initialize(bool powered)
	{
		// A powered socket shows connected wires even when no drone is seated.
		if (powered) {
			switchableState = SwitchableStatus.On;
			energyWireInputGlow.enabled = true;
			setSwitchStatus(SwitchStatus.connected);

		} else {
			switchableState = SwitchableStatus.Off;
			energyWireInputGlow.enabled = false;
			setSwitchStatus(SwitchStatus.disconnected);
		}
	}

	public void respawn()
	{
		isPowered = storedIsPowered;

		initialize(isPowered);
	}

	public void updateRespawnSetup()
	{
		storedIsPowered = isPowered;
		
		// Only a seated drone has its respawn point moved, to the socket's position facing
		// ZPositiv.
		if (isSeated && (droneBrainControl != null)) {
			droneBrainControl.repositionRespawnPoint(transform.position, GridDirection.ZPositiv, false);
		}
	}
	
	public void translateToFileData(LevelSaveData levelData, int index)
	{
		levelData.socketsPowered[index] = storedIsPowered;
	}

	public void restoreFromFileData(LevelSaveData levelData, int index)
	{
		storedIsPowered = levelData.socketsPowered[index];
	}

	public void activateTrigger(bool triggerActive)
	{
		collider.enabled = triggerActive;
	}

	protected override void setPowered(bool powered)
	{
		isPowered = powered;
		
		if (!powered) {
			setSwitchStatus(SwitchStatus.disconnected);
		
			foreach (SwitchablePattern switchable in switchables) {
				switchable.switchOff();
			}
			
			if ((droneAnchorControl != null) && isSeated) {
				droneBrainControl.setDocking(false);
				isSeated = false;
			}
			
		} else {
			if (isSeated) {
				setSwitchStatus(SwitchStatus.connected);
				
				if (soundOn) {
					if (!audioPowerOn.isPlaying) audioPowerOn.Play();
				}
				
				foreach (SwitchablePattern switchable in switchables) {
					switchable.switchOn();
				}
			} else {
				// With no drone seated, a drone that has waited since an unpowered entry is docked
				// now; the switchables stay off until connectSocket runs.
				if (checkStay) {
					checkStay = false;
					droneBrainControl.setConnectedSocket(this);
					droneBrainControl.setDocking(true);
					isSeated = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Forgets the drone without telling its brain to undock.
	/// </summary>
	internal void resetTrigger()
	{
		checkStay = false;
		isSeated = false;
		droneBrainControl = null;
		droneAnchorControl = null;
	}
	
	internal void connectSocket(bool docked)
	{
		// Switches on only when the socket is both powered and holding a seated drone; otherwise
		// nothing changes.
		if (isPowered && isSeated) {
			setSwitchStatus(SwitchStatus.connected);
			
			foreach (SwitchablePattern switchable in switchables) {
				switchable.switchOn();
			}
			
			if (soundOn) {
				if (!audioPowerOn.isPlaying) audioPowerOn.Play();
			}
		}
	}

	internal void OnTriggerEnter(Collider enteringCollider)
	{
		GameObject triggerObject = enteringCollider.gameObject;
		
		if (triggerObject.layer == (int)Layers.npcDronesBody) {
			droneAnchorControl = triggerObject.GetComponent<NPCDroneControlAnchor>();
			
			if (droneAnchorControl != null) {
				// DarkOne drones are treated as if no drone had entered.
				if (droneAnchorControl.droneType == DroneType.DarkOne) droneAnchorControl = null;
			}
			if (droneAnchorControl != null) {
				droneBrainControl = (NPCDroneControlBrain)droneAnchorControl.getDroneBrainControl();
				// Broken drones are neither seated nor queued, but their anchor and brain stay
				// referenced until they leave.
				if (droneBrainControl.droneMode != DroneMode.Broken) {
					if (isPowered) {
						checkStay = false;
						droneBrainControl.setConnectedSocket(this);
						droneBrainControl.setDocking(true);
						isSeated = true;
					} else {
						checkStay = true;
					}
				}
			}
		}
	}
	
	internal void OnTriggerExit(Collider leavingCollider)
	{
		GameObject triggerObject = leavingCollider.gameObject;

		if ((triggerObject.layer == (int)Layers.npcDronesBody) && (droneAnchorControl != null)) {
			if (isSeated) {
				droneBrainControl.setDocking(false);
				droneBrainControl.setConnectedSocket(null);
				isSeated = false;
			}
			
			checkStay = false;
			droneBrainControl = null;
			droneAnchorControl = null;
			
			// Only a connected socket is switched off here; the drone's docking has already been
			// undone above.
			if (switchState == SwitchStatus.connected) {
				setSwitchStatus(SwitchStatus.disconnected);
				foreach (SwitchablePattern switchable in switchables) {
					switchable.switchOff();
				}
			}
		}
	}
	
}
