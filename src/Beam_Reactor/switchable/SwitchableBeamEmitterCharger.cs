/*
 * Battery-fed emitter with inverted signals: a switch-on signal charges the tank and keeps the
 * beam off, while a switch-off signal stops charging and fires the beam from stored charge until
 * the tank is empty. Update runs only while the charge is changing; it moves chargeLevel between 0
 * and 1 and scales the tank glow's Y to match. Respawn restores a tank that is either full or
 * empty.
 */
using UnityEngine;

class SwitchableBeamEmitterCharger:SwitchableBeamEmitter
{
   public float chargeRate=0.22f;
	public float depleteRete=0.06f;
	const float chargeLevelMin=0.0f;
	const float chargeLevelMax=1.0f;
	
	public Transform tankEnergy_glow;
	
	public bool chargedInitially;
	float chargeLevel;
	bool isCharging;
	bool storedCharged;
	
	internal override void Awake() 
	{
		// Update stays off until a switch signal starts charging or draining.
		this.enabled=false;
		
		if(chargedInitially)
		{
			chargeLevel=chargeLevelMax;
			storedCharged=true;
		}
		
		base.Awake();
	}
	
	protected override void initialize(bool powered)
	{
		tankEnergy_glow.localScale=new Vector3(1.0f,chargeLevel,1.0f);
		
		base.initialize(powered);
	}
	
	override public void respawn()
	{
		this.enabled=false;
		
		if(storedCharged)
			chargeLevel=1.0f;
		else
			chargeLevel=0.0f;
		
		base.respawn();
	}
	
	override public void updateRespawnSetup()
	{
		// Example: a level of 0.5 while draining stores uncharged and unpowered, so respawn starts
		// from an empty, dark tank.
		if(isCharging || chargeLevel==1.0f)
			storedCharged=true;
		else
			storedCharged=false;
		
		if(storedCharged)
			storedIsPowered=isPowered;
		else
			storedIsPowered=false;
	}
	
	override public void translateToFileData(LevelSaveData levelData,int index)
	{
		levelData.emittersChargerPowered[index]=storedIsPowered;
		levelData.emittersCharged[index]=storedCharged;
	}
	
	override public void restoreFromFileData(LevelSaveData levelData,int index)
	{
		storedIsPowered=levelData.emittersChargerPowered[index];
		storedCharged=levelData.emittersCharged[index];
	}
	
	internal override void switchOn()
	{
		isCharging=true;
		this.enabled=true;
		
		base.switchOff();
	}
	
	internal override void switchOff()
	{
		isCharging=false;
		this.enabled=true;
		
		if(chargeLevel>chargeLevelMin)
			base.switchOn();
	}
	
	void Update()
	{
		// At the default 0.22 per second an empty tank fills in about 4.5 seconds; draining at
		// 0.06 per second empties a full one in about 16.7.
		if(isCharging)
		{
			//Transform energy tank
			chargeLevel+=chargeRate*Time.deltaTime;
			if(chargeLevel>=chargeLevelMax)
				chargeLevel=chargeLevelMax;
			
			tankEnergy_glow.localScale=new Vector3(1.0f,chargeLevel,1.0f);
			
			if(chargeLevel==chargeLevelMax)
				this.enabled=false;
		}
		else
		{
			//Transform energy tank			
			chargeLevel-=depleteRete*Time.deltaTime;
			if(chargeLevel<=chargeLevelMin)
				chargeLevel=chargeLevelMin;
			
			tankEnergy_glow.localScale=new Vector3(1.0f,chargeLevel,1.0f);
			
			// An empty tank turns the beam off through the base class, bypassing this class's
			// inverted switchOff.
			if(chargeLevel==chargeLevelMin)
			{
				this.enabled=false;
				base.switchOff();
			}
		}
	}
}
