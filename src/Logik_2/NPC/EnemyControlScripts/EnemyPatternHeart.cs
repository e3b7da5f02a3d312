/*
 * Assembles an enemy from its parts and drives them each frame. Awake gathers transforms and
 * components, creates the sensors, strategic data and a tactics object chosen by enemy type, wires
 * everything through setUp, and records the respawn state. Update then runs the heartBeats in a
 * fixed order: sensors, brain, turret, weapon, tactics, base and fly. Each part therefore reads
 * what the earlier parts wrote this frame. respawn restores the parts from the saved data, and
 * freezeEnemy can halt the whole Update.
 */
using UnityEngine;

public class EnemyPatternHeart : MonoBehaviour
{

		internal Transform space_trans;
		internal Transform figure_trans;
		
		public Transform turret_trans;
		public Transform weapon_trans;
		public Transform gesture_trans;
		public Transform towel_trans;
		
		public Renderer sirene_glow;
		
		public EnemyPatternDamage damageControl;
		public EnemyPatternAnchor anchorControl;
		public AIHelperWaypoints waypointHelper;
		
		
		
		public EnemyType enemyType = EnemyType.ChessMaster;
		public EnemyMode initialMode = EnemyMode.Kill;
		
		public EnemyMode firstRespawnMode = EnemyMode.Guard;
		
		public float sensorAngle = 160;
		public float sensorRange = 25;
		public bool sensorInfrared = true;
		
		public bool rangeShooter = true;
		public float turretRotationSpeed = 1.6f;
		
		public float acceleration = 14;
		public float patrolAcceleration = 7;
		public float maxMoveSpeed = 12;
		public float patrolMoveSpeed = 8;

		public float narrativePauseLong = 1.2f;
		public float narrativePauseShort = 0.6f;

		public bool isVulnerable = true;		
		public bool isStunned = true;
		
		public bool doRespawn = true;
		
		public bool adjustRespawn = true;

		public bool debugMe = false;

		public bool forceInit = false;	


		internal Transform clark_trans;
		internal ClarkControlBase clarkBaseControl;
		
		internal EnemySimpleBrain brainControl;
		internal EnemyPatternBase baseControl;
		internal EnemyPatternTurret turretControl;
		internal EnemyPatternWeapon weaponControl;
		internal EnemyPatternSensors sensorControl;
		internal EnemyPatternTactics tacticsControl;
		internal EnemyPatternFly flyControl;
		
		internal BeamEmitterControl  emitterControl;
		internal NPCControlTowel towelControl;
		internal EnemyProceduresHelper proceduresHelper;
		
		internal EnemyPatternAnimation animationManager;
		internal EnemyPatternSound soundManager;
		
		internal EnemyStrategicData strategicData;
		
		internal EnemySaveData saveData;
		
		protected bool freeze = false;
		

		public virtual void Awake()
		{
				clark_trans = Common.clarkFigure_trans;
				clarkBaseControl = Common.clarkBaseControl;

				figure_trans = gameObject.transform;
				// The figure's parent becomes space_trans, the transform the fly control raises.
				space_trans = figure_trans.parent;
				
				brainControl = GetComponent<EnemySimpleBrain>();

				sensorControl = new EnemyPatternSensors(sensorAngle, sensorRange, sensorInfrared); 

				
				if (towel_trans != null) towelControl = towel_trans.gameObject.GetComponent<NPCControlTowel>(); 
				
				proceduresHelper = gameObject.AddComponent<EnemyProceduresHelper>();	
	
				strategicData = new EnemyStrategicData();
			
				saveData = GetComponent<EnemySaveData>();

				switch (enemyType)
				{
				case EnemyType.Railer :

						tacticsControl = new TankControlTacticsRail();

						break;
						
				case EnemyType.ChessMaster :

						tacticsControl = new EnemyControlTactics();

						break;
						
				case EnemyType.Hoverbot :	

						tacticsControl = new EnemyControlTactics();

						// Only a Hoverbot starting in Below mode gets a fly control.
						if (initialMode == EnemyMode.Below) flyControl = new EnemyPatternFly();

						break;
						
				case EnemyType.FatBoy :
				
						break;
				}
				
				
				
				setUp();

				// levelStart true makes the base record its position even when adjustRespawn is
				// off.
				updateRespawnSetup(true);	// before any "Begin" is called
				


				if (initialMode != EnemyMode.Off) enabled = true; // before any "start" is called
		}
		
		
		public virtual void setUp()
		{
				saveData.setUp(this);
				
				// Null parts are skipped, while the anchor, damage, animation and sound parts are
				// always set up.
				if (brainControl != null) brainControl.setUp(this);
				if (sensorControl != null) sensorControl.setUp(this);
				if (weaponControl != null) weaponControl.setUp(this);
				if (turretControl != null) turretControl.setUp(this);
				if (baseControl != null) baseControl.setUp(this);
				if (tacticsControl != null) tacticsControl.setUp(this);
				if (flyControl != null) flyControl.setUp(this);
				anchorControl.setUp(this);
				
				damageControl.setUp(this);
				animationManager.setUp(this);
				soundManager.setUp(this);
				
				
				


				
		}
		

		
		
	public virtual void respawn()
	{
			if (doRespawn)
			{
				proceduresHelper.interruptProcedures();
				
				animationManager.stopAllAnimations();
				
				// The brain restores first, so the saved mode is in place before the fly control's
				// reset reads it.
				if (brainControl != null) brainControl.restoreSavedState(saveData);
				if (sensorControl != null) sensorControl.restoreSavedState(saveData);
				if (tacticsControl != null) tacticsControl.restoreSavedState(saveData);
				if (turretControl != null) turretControl.restoreSavedState(saveData);
				if (weaponControl != null) weaponControl.restoreSavedState(saveData);
				if (baseControl != null) baseControl.restoreSavedState(saveData);
				if (flyControl != null) flyControl.restoreSavedState(saveData);
				
				
				damageControl.resetTrigger(true);
				
				freeze = false;
				
				// An enemy whose restored mode is Off stays disabled.
				if (strategicData.mode != EnemyMode.Off) enabled = true;
			}
	}
	
	
	
	public virtual void updateRespawnSetup(bool levelStart)
	{
			if (sensorControl != null) sensorControl.saveCurrentState(saveData);
			if (tacticsControl != null) tacticsControl.saveCurrentState(saveData);
			if (turretControl != null) turretControl.saveCurrentState(saveData);
			if (weaponControl != null) weaponControl.saveCurrentState(saveData);
			if (baseControl != null) 
			{
					// The base's respawn position follows its current destination only when
					// adjustRespawn is set, or at level start.
					if (adjustRespawn || levelStart) baseControl.saveCurrentState(saveData);
			}
			
			if (flyControl != null) flyControl.saveCurrentState(saveData);
	}
	



	

	public virtual void Update()
		{
				if (freeze || Common.pauseGame) return;
		
				// In Narrated mode, sensors and tactics are skipped, so movement comes only from
				// the narrated intents.
				if (sensorControl != null && strategicData.mode != EnemyMode.Narrated) sensorControl.heartBeat();
				if (brainControl != null) brainControl.heartBeat();
				if (turretControl != null) turretControl.heartBeat();
				if (weaponControl != null) weaponControl.heartBeat();
				if (tacticsControl != null && strategicData.mode != EnemyMode.Narrated) tacticsControl.heartBeat();
				if (baseControl != null) baseControl.heartBeat();
			
				// The fly control only ticks while the enemy is still Below.
				if (flyControl != null && strategicData.mode == EnemyMode.Below) flyControl.heartBeat();
		
		}
	
	



	
	
	public virtual void freezeEnemy(bool freeze)
	{
			// Enemies with isStunned false ignore freeze requests and keep running.
			if (isStunned) this.freeze = freeze;
	}
	
	
}
