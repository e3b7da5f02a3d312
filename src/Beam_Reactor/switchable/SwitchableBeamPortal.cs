/*
 * Links two portals: while both are powered, each portal's receivers are unblocked so beams can
 * pass between them; otherwise both are blocked. Each receiver collider carries a receiver and a
 * conductor, and the conductor's first switchable is taken as the emitter for that receiver.
 * Respawn, snapshots and saves are passed down to those emitters before the portal's own power
 * state is handled.
 */
using UnityEngine;

public class SwitchableBeamPortal:SwitchablePattern,SwitchRespawnInterface
{
	public SwitchableBeamPortal sisterPortal;
	public Renderer vortexPlate_glow;
	public Collider[] receiverColliders;
	
	SwitchBeamReceiver[] receiverControls;
	SwitchCommandConductor[] conductorControls;
	SwitchableBeamEmitter[] emitterControls;
	
	int receiverCount;
	int independentEmitterCount;
	
	bool storedIsPowered;
	
	internal void Awake()
	{
		//initialization
		receiverCount=receiverColliders.Length;
		
		receiverControls=new SwitchBeamReceiver[receiverCount];
		conductorControls=new SwitchCommandConductor[receiverCount];
		emitterControls=new SwitchableBeamEmitter[receiverCount];

		for(int i=0;i<receiverCount;i++)
		{
			receiverControls[i]=receiverColliders[i].gameObject.GetComponent<SwitchBeamReceiver>();
			
			if(receiverControls[i]==null)
			{
				Debug.Log("OH "+i+" "+this.gameObject);
			}
			
			conductorControls[i]=receiverColliders[i].gameObject.GetComponent<SwitchCommandConductor>();
			// The conductor's first switchable must be a SwitchableBeamEmitter, or the cast throws
			// InvalidCastException.
			emitterControls[i]=(SwitchableBeamEmitter)conductorControls[i].switchables[0];
		}
		
		//execute initial state
		storedIsPowered=isPowered;
		
		initialize(isPowered);
	}
	
	void initialize(bool powered)
	{
		if(powered)
		{
			switchableState=SwitchableStatus.On;
		}
		else
		{
			switchableState=SwitchableStatus.Off;
		}

		// The conduit opens only when the sister portal is also powered, and the sister is updated
		// to match.
		if(isPowered && sisterPortal.isPowered)
		{
			setConduitState(true);
			sisterPortal.setConduitState(true);
		}
		else
		{
			setConduitState(false);
			sisterPortal.setConduitState(false);
		}
		
		setVortexInState(isPowered);
	}
	
	public void respawn()
	{
		for(int i=0;i<receiverCount;i++)
		{
			emitterControls[i].respawn();
		}
		
		isPowered=storedIsPowered;
		initialize(isPowered);
	}
	
	public void updateRespawnSetup()
	{
		for(int i=0;i<receiverCount;i++)
		{
			emitterControls[i].updateRespawnSetup();
		}
		
		storedIsPowered=isPowered;
	}
	
	public void translateToFileData(LevelSaveData levelData,int index)
	{
		int off;
		//translate child emitters
		
		for(int i=0;i<emitterControls.Length;i++)
		{
			// Emitter save slots come after the independent emitters, two per portal. Example:
			// with 3 independent emitters, portal index 1 uses slots 5 and 6.
			off=index*2+i+independentEmitterCount;
			emitterControls[i].translateToFileData(levelData,off);
		}
		
		//store parents state
		levelData.portalsPowered[index]=storedIsPowered;
	}
	
	public void restoreFromFileData(LevelSaveData levelData,int index)
	{
		int off;
		
		for(int i=0;i<emitterControls.Length;i++)
		{
			off=index*2+i+independentEmitterCount;
			emitterControls[i].restoreFromFileData(levelData,off);
		}
		
		storedIsPowered=levelData.portalsPowered[index];
	}
	
	public void blockConductors(bool block)
	{
		for(int i=0;i<receiverCount;i++)
			conductorControls[i].BlockConducting(block);
	}
	
	public void setIndependentEmiiterCount(int count)
	{
		independentEmitterCount=count;
	}
	
	internal override void switchOn()
	{
		// The sister's state is checked before this portal's base switchOn runs.
		if(sisterPortal.getSwitchableStatus()==SwitchableStatus.On)
		{
			setConduitState(true);
			sisterPortal.setConduitState(true);
		}
		
		setVortexInState(true);
		
		base.switchOn();
	}
	
	internal override void switchOff()
	{
		setConduitState(false);
		sisterPortal.setConduitState(false);
		
		setVortexInState(false);
		
		base.switchOff();
	}
	
	public void setConduitState(bool open)
	{
		for(int i=0;i<receiverCount;i++)
		{
			receiverControls[i].setReceiverBlock(!open);
		}
	}
	
	void setVortexInState(bool open)
	{
		// The vortex glow and the receiver colliders follow only this portal's own power.
		vortexPlate_glow.enabled=open;
		
		for(int i=0;i<receiverCount;i++)
		{
			receiverColliders[i].enabled=open;
		}
	}
}
