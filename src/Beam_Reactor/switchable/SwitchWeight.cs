/*
 * Pressure switch: when it is powered and an object rests in its trigger, it switches every linked
 * switchable on and shows the connected status, and losing power or the object switches them off.
 * Trigger events and setPowered both run this on and off path, with an optional power-on sound,
 * and an achievement only when an object arrives. Power and occupancy are snapshotted for respawn
 * and saved to weightPowered and objectOnWeight at the given index.
 */
using UnityEngine;

class SwitchWeight:SwitchPattern,SwitchRespawnInterface
{
	public SwitchablePattern[] switchables;
	public Renderer energyWireInputGlow;
	public bool objectOnSwitch;
	
	public bool achievement;
	public bool soundOn;
	public AudioSource audioPowerOn;
	bool storedIsPowered;
	bool storedObjectOnSwitch;
	
	internal override void Awake()
	{
		base.Awake();
		
		if(!Common.savedFileLoad)
		{
			initialize(isPowered);
			updateRespawnSetup();		
		}
	}
	
	/// <summary>
	/// Sets only the glow and the status, without calling the switchables, so respawn does not
	/// switch linked objects.
	/// </summary>
	void initialize(bool powered)
	{
		if(powered)
		{
			switchableState=SwitchableStatus.On;
			energyWireInputGlow.enabled=true;
			if(objectOnSwitch)
				setSwitchStatus(SwitchStatus.connected);
			else
				setSwitchStatus(SwitchStatus.disconnected);
		}
		else
		{
			switchableState=SwitchableStatus.Off;
			setSwitchStatus(SwitchStatus.disconnected);
			energyWireInputGlow.enabled=false;
		}
	}
	
	public virtual void respawn()
	{
		isPowered=storedIsPowered;
		objectOnSwitch=storedObjectOnSwitch;
		
		initialize(isPowered);
	}
	
	public void updateRespawnSetup()
	{
		storedIsPowered=isPowered;		
		storedObjectOnSwitch=objectOnSwitch;
	}
	
	public void translateToFileData(LevelSaveData levelData,int index)
	{
		levelData.weightPowered[index]=storedIsPowered;
		levelData.objectOnWeight[index]=storedObjectOnSwitch;
	}
	
	public void restoreFromFileData(LevelSaveData levelData,int index)
	{
		storedIsPowered=levelData.weightPowered[index];
		storedObjectOnSwitch=levelData.objectOnWeight[index];
	}
	
	public void activateTrigger(bool triggerActive)
	{
		// With the collider off no trigger events arrive, so occupancy stays as it was last set.
		collider.enabled=triggerActive;		
	}
	
	protected override void setPowered(bool powered)
	{
		isPowered=powered;
		
		if(!powered)
		{
			setSwitchStatus(SwitchStatus.disconnected);
			energyWireInputGlow.enabled=false;
			adjustSwitchables(false);
		}
		else
		{
			energyWireInputGlow.enabled=true;
			
			// Power alone leaves the switchables off; they switch on only if an object is already
			// on the plate.
			if(objectOnSwitch)
			{
				setSwitchStatus(SwitchStatus.connected);
				adjustSwitchables(true);
				
				if(soundOn)
				{
					// The sound is not restarted while it is still playing.
					if(!audioPowerOn.isPlaying)
						audioPowerOn.Play();
				}
			}			
		}
	}
	
	protected virtual void adjustSwitchables(bool on)
	{
		if(on)
		{
			foreach (SwitchablePattern switchObject in switchables)
				switchObject.switchOn();
		}
		else
		{
			foreach (SwitchablePattern switchObject in switchables)
				switchObject.switchOff();			
		}
	}
	
	internal virtual void OnTriggerEnter(Collider enteringCollider)
	{
		// Only the first entering object acts; later ones are ignored until an exit clears the
		// flag.
		if(!objectOnSwitch)
		{
			objectOnSwitch=true;
			
			if(isPowered)
			{
				setSwitchStatus(SwitchStatus.connected);
				
				foreach (SwitchablePattern switchObject in switchables)
					switchObject.switchOn();
				
				if(soundOn)
				{
					if(!audioPowerOn.isPlaying)
						audioPowerOn.Play();
				}
				
				if(achievement)
				{
					ManagerAchievements.UnlockAchievement(ManagerAchievements.ID_Delivery);
				}
			}
		}
	}
	
	internal virtual void OnTriggerExit(Collider leavingCollider)
	{
		// Any leaving collider clears occupancy, even if another is still inside.
		objectOnSwitch=false;
		
		if(isPowered)
		{
			setSwitchStatus(SwitchStatus.disconnected);
				
			foreach (SwitchablePattern switchObject in switchables)
				switchObject.switchOff();
		}
	}
}
