/*
 * Drives a beam emitter's on and off state from switch signals, lighting or darkening its glow
 * renderers to match and enabling or stopping the sibling BeamEmitterControl. Its starting power
 * is taken from whether that control begins enabled. updateRespawnSetup snapshots the power state,
 * respawn restores it, and the file methods copy that snapshot to and from the save data at a
 * given index.
 */
using UnityEngine;

class SwitchableBeamEmitter : SwitchablePattern,SwitchRespawnInterface
{
	public Renderer[] energyGlows;
	int energyGlowCount;
	
	BeamEmitterControl emitterControl;
	protected bool storedIsPowered;
	
	internal virtual void Awake() 
	{
		emitterControl=this.GetComponent<BeamEmitterControl>();
		
		energyGlowCount=energyGlows.Length;
		
		// Setup and the respawn snapshot are skipped while a saved file is loading.
		if(!Common.savedFileLoad)
		{
			initialize(emitterControl.enabled);
			updateRespawnSetup();
		}
	}
	
	virtual protected void initialize(bool powered)
	{
		if(powered)
		{
			switchableState=SwitchableStatus.On;
			setPowered(true);
			
			if(energyGlowCount>0)
			{
				foreach(Renderer energyGlow in energyGlows)
					energyGlow.enabled=true;
			}
		}
		else
		{
			switchableState=SwitchableStatus.Off;
			setPowered(false);
			
			if(energyGlowCount>0)
			{
				foreach(Renderer energyGlow in energyGlows)
					energyGlow.enabled=false;
			}
		}
	}
	
	virtual public void respawn()
	{
		isPowered=storedIsPowered;
		
		// The control is touched only when its enabled state differs from the restored power;
		// initialize then reapplies the state and the glows.
		if(isPowered && !emitterControl.enabled)
		{
			emitterControl.enabled=true;
		}
		else if(!isPowered && emitterControl.enabled)
		{
			emitterControl.deactivateBeam();
		}
		
		initialize(isPowered);
	}
	
	virtual public void updateRespawnSetup()
	{
		storedIsPowered=isPowered;
	}
	
	virtual public void translateToFileData(LevelSaveData levelData,int index)
	{
		levelData.emittersPowered[index]=storedIsPowered;
	}
	
	virtual public void restoreFromFileData(LevelSaveData levelData,int index)
	{
		storedIsPowered=levelData.emittersPowered[index];
	}
	
	internal override void switchOn()
	{
		setPowered(true);
		switchableState=SwitchableStatus.On;
		
		emitterControl.enabled=true;
		
		if(energyGlowCount>0)
		{
			foreach(Renderer energyGlow in energyGlows)
				energyGlow.enabled=true;
		}
	}
	
	internal override void switchOff()
	{
		// Acts only from On, so a repeated off signal does not call deactivateBeam again.
		if(switchableState==SwitchableStatus.On)
		{
			setPowered(false);
			switchableState=SwitchableStatus.Off;
			emitterControl.deactivateBeam();
			
			if(energyGlowCount>0)
			{
				foreach(Renderer energyGlow in energyGlows)
					energyGlow.enabled=false;
			}
		}
	}
}
