/*
 * Opens or closes a force-field door by toggling its collider and glow renderer together, driven
 * by the inherited isPowered flag, where powered means closed. Respawn and save data store the
 * open flag as the inverse of isPowered. A motherStage door skips its own startup and respawn
 * handling.
 */
using UnityEngine;

public class SwitchableDoorForceField : SwitchablePattern, SwitchRespawnInterface
{
	public Collider door_collider;
	public Renderer forceField_glow;
	
	public AudioSource audioDoorCloses;
	public AudioSource audioDoorOpens;
	public bool soundOn = false;
	
	public bool motherStage = false;

	bool storedIsOpen;

	
	void Awake()
	{
		if(!motherStage)
		{
			// Open when unpowered: isPowered true stores false.
			storedIsOpen = !isPowered;
				
			if(!Common.savedFileLoad)
				initialize(isPowered);
		}
	}
	
	
	void initialize(bool isPowered)
	{
		SetDoorState(!isPowered);
	}

	
	public void respawn()
	{
		if(!motherStage)
		{
			audioDoorCloses.Stop();
			audioDoorOpens.Stop();
			
			// Restores isPowered from the snapshot before applying it, so the flag and the visible
			// door agree.
			isPowered = !storedIsOpen;
			initialize(isPowered);
		}
	}
	
	
	public void updateRespawnSetup()
	{
		storedIsOpen = !isPowered;
	}

	public void translateToFileData(LevelSaveData levelData, int index)
	{
		levelData.forceFieldsOpen[index] = storedIsOpen;
	}
	
	public void restoreFromFileData(LevelSaveData levelData, int index)
	{
		storedIsOpen = levelData.forceFieldsOpen[index];
	}
	
	
	internal override void switchOn()
	{
		base.switchOn();
		SetDoorState(false);
	}
	
	internal override void switchOff()
	{
		base.switchOff();
		SetDoorState(true);
	}

	    
	void SetDoorState(bool open)
	{
		if (!open)
		{
			door_collider.enabled = true;
			forceField_glow.enabled = true;
			
			// Both clips are stopped before playing, so a repeated switch restarts the sound
			// instead of overlapping it.
			audioDoorOpens.Stop();
			audioDoorCloses.Stop();
			audioDoorCloses.Play();
		}
		else
		{
			door_collider.enabled = false;
			forceField_glow.enabled = false;
		
			audioDoorOpens.Stop();
			audioDoorCloses.Stop();
			audioDoorCloses.Play();
		}
	}
}
