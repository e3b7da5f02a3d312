/*
 * Latching touch plate. The first object to enter while it is powered connects it and switches on
 * every switchable, and leaving does not undo that; only losing power resets connecting and
 * switches them off. objectOnSwitch tracks presence, so power returning while something still
 * stands on the plate reconnects at once. The respawn snapshot copies these three flags, and they
 * are saved to the touch arrays of LevelSaveData by index.
 */
using UnityEngine;

internal class SwitchTouchOne : SwitchPattern, SwitchRespawnInterface
{
	public SwitchablePattern[] switchables;
	public Renderer energyWireInputGlow;
	public Renderer sensorPlate;
	/// <summary>
	/// Latched once the plate has switched its switchables on; it is cleared only by
	/// setPowered(false) or by a restore.
	/// </summary>
	public bool connecting = false;
	public bool objectOnSwitch = false;
	public bool achievement;
	public bool soundOn;
	public AudioSource audioPowerOn;
	protected bool storedIsPowered;
	protected bool storedConnecting;
	protected bool storedObjectOnSwitch;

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
		if (powered) {
			switchableState = SwitchableStatus.On;
			energyWireInputGlow.enabled = true;
			// The sensor plate is shown only while the plate is powered and waiting for a touch.
			if (connecting) {
				setSwitchStatus(SwitchStatus.connected);
				sensorPlate.enabled = false;
			} else {
				setSwitchStatus(SwitchStatus.disconnected);
				sensorPlate.enabled = true;
			}
		} else {
			switchableState = SwitchableStatus.Off;
			setSwitchStatus(SwitchStatus.disconnected);
			energyWireInputGlow.enabled = false;
			sensorPlate.enabled = false;
		}
	}
	
	public void respawn()
	{
		isPowered = storedIsPowered;
		connecting = storedConnecting;
		objectOnSwitch = storedObjectOnSwitch;
		
		initialize(isPowered);
	}
	
	public void updateRespawnSetup()
	{
		storedIsPowered = isPowered;
		storedConnecting = connecting;
		storedObjectOnSwitch = objectOnSwitch;
	}
	
	public virtual void translateToFileData(LevelSaveData levelData, int index)
	{
		levelData.touchPowered[index] = storedIsPowered;
		levelData.touchConnecting[index] = storedConnecting;
		levelData.objectOnTouch[index] = storedObjectOnSwitch;
	}
	
	public virtual void restoreFromFileData(LevelSaveData levelData, int index)
	{
		storedIsPowered = levelData.touchPowered[index];
		storedConnecting = levelData.touchConnecting[index];
		storedObjectOnSwitch = levelData.objectOnTouch[index];
	}
	
	public void activateTrigger(bool triggerActive)
	{
		collider.enabled = triggerActive;
	}
		
	protected override void setPowered(bool powered)
	{
		isPowered = powered;
		
		if (!powered) {
			connecting = false;
			sensorPlate.enabled = false;
			energyWireInputGlow.enabled = false;
			setSwitchStatus(SwitchStatus.disconnected);
			foreach (SwitchablePattern switchable in switchables) {
				switchable.switchOff();
			}
		} else {
			energyWireInputGlow.enabled = true;
			// Power returning while something is on the plate connects it immediately; otherwise
			// the plate waits with its sensor shown.
			if (objectOnSwitch) {
				connecting = true;
				sensorPlate.enabled = false;
				setSwitchStatus(SwitchStatus.connected);
				foreach (SwitchablePattern switchable in switchables) {
					switchable.switchOn();
				}
				if (soundOn) {
					if (!audioPowerOn.isPlaying) audioPowerOn.Play();
				}
			} else {
				connecting = false;
				sensorPlate.enabled = true;
			}

		}
	}

	internal virtual void OnTriggerEnter(Collider enteringCollider)
	{
		// Any collider counts here; only the achievement checks for the hero layer.
		if (!objectOnSwitch) {
			
			objectOnSwitch = true;
			
			// An entry while unpowered still marks the plate occupied, so a later setPowered(true)
			// connects it.
			if (isPowered && !connecting) {
				setSwitchStatus(SwitchStatus.connected);
				connecting = true;
				sensorPlate.enabled = false;
				foreach (SwitchablePattern switchable in switchables) {
					switchable.switchOn();
				}
				if (soundOn) {
					if (!audioPowerOn.isPlaying) audioPowerOn.Play();
				}
				if (achievement) {
					if (enteringCollider.gameObject.layer == (int)Layers.hero) {
						ManagerAchievements.UnlockAchievement(ManagerAchievements.ID_Sokobot);
					}
				}
			}
		}
	}
	
	internal virtual void OnTriggerExit(Collider leavingCollider)
	{
		// Leaving only clears presence; the switchables stay on because connecting is latched.
		objectOnSwitch = false;
	}
}
