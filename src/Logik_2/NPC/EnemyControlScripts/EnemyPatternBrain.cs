/*
 * Runs the enemy's decision layer: it owns the strategic mode and turns queued narrative
 * behaviours into narrated intents for the base and turret. A narration event sets the mode to
 * Narrated and stores the behaviour. heartBeat then executes it. Each behaviour ends through
 * completeNarrativeBehaviour, which runs at once, after a pause coroutine, or when the base or
 * turret fires the callback handed to it. Outside narration the brain switches Guard and Patrol to
 * Kill when the target is sighted, and it moves the enemy out of and back into the scene.
 */
using UnityEngine;
using System.Collections;

public class EnemyPatternBrain : EnemySimpleBrain
{
		protected EnemyPatternBase baseControl;
		protected EnemyPatternTurret turretControl;
		protected EnemyPatternFly flyControl;

		protected Transform towel_trans;

		protected GenericCallback narrativeCallback = null;
		protected NPCNarrativeBehaviour narrativeBehaviour = NPCNarrativeBehaviour.None;
		
		public override void setUp(EnemyPatternHeart heartControl)
		{
				this.heartControl = heartControl;
				baseControl = heartControl.baseControl;
				turretControl = heartControl.turretControl;	

				flyControl = heartControl.flyControl;
				

				animManager = heartControl.animationManager;

				strategicData = heartControl.strategicData;
				figure_trans = heartControl.figure_trans;


				towel_trans = heartControl.towel_trans;
				
				sirene_glow = heartControl.sirene_glow;
				if (sirene_glow != null) sirene_glow.enabled = false;
				
				strategicData.mode = heartControl.initialMode;
				
				
				// When a saved file is being loaded, the narrative fields are not reset here.
				if (!Common.savedFileLoad)
				{
						initialize();	
				}
		}

		protected virtual void initialize()
		{

				strategicData.narratedMoveIntention = GridDirection.None;
				strategicData.narratedTurretDirection = RotationDirection.Fixed;
				strategicData.narratedFire = false;
		}
		

		public override void restoreSavedState(EnemySaveData saveData)
		{

				// Stopping coroutines cancels a pending timePause, so an old pause cannot complete
				// a behaviour after the respawn.
				StopAllCoroutines();	

				clearCallbacks();
				
				strategicData.mode = saveData.respawnMode;

				initialize();
		}

		public override void setNarrated(bool narrated)
		{
				if (narrated)
				{
						strategicData.mode = EnemyMode.Narrated;
				}
				else
				{
						clearCallbacks();
				}
		}
		
		public override void passNarrationEvent(NPCNarrativeBehaviour narrativeBehaviour, GenericCallback callback)
		{
				strategicData.mode = EnemyMode.Narrated;
			
				// Only the first callback is kept until clearCallbacks runs, so a later event
				// cannot replace a callback still waiting to fire.
				if (narrativeCallback == null) narrativeCallback = callback;

				this.narrativeBehaviour = narrativeBehaviour;
		}

		public override void completeNarrativeBehaviour()
		{
				// The behaviour is cleared before the callback runs, so heartBeat stops repeating
				// it.
				narrativeBehaviour = NPCNarrativeBehaviour.None;
			
				if (narrativeCallback != null) narrativeCallback();		
		}

		
		public override void clearCallbacks()
		{
				baseControl.clearNarrativeCallback();
				turretControl.clearNarrativeCallback();
				narrativeCallback = null;
		}

		public override void deactivate()
		{
				heartControl.enabled = false;
				strategicData.mode = EnemyMode.Off;
				animManager.stopAllAnimations();
				
				// Any waiting narrative callback fires once before all callbacks are cleared.
				completeNarrativeBehaviour();
				clearCallbacks();
		
		}

		public override void removeFromScene()
		{

				// The figure and towel are parked 1000 units above the playfield before
				// deactivation.
				Vector3 newPosition = new Vector3(0, 1000, 0);

				figure_trans.position = newPosition;
				towel_trans.position = newPosition;
				
				deactivate();
		}

		public override void bringIntoScene(bool andActivate)
		{
				// The current x and z are kept, and the figure drops back to ground height 0.
				Vector3 newPosition = new Vector3(figure_trans.position.x, 0, figure_trans.position.z);

				figure_trans.position = newPosition;
				towel_trans.position = newPosition;
			
				if (andActivate)
				{
						heartControl.enabled = true;	
				}
		}
		
		
		public override void alert()
		{
				if (flyControl == null)
				{
						switchToKillMode();
				}
				else
				{
						// A flyer at or above height 0 attacks at once. One still below is handed
						// to the fly control, which rises and switches to Kill on reaching 0.
						if (heartControl.space_trans.position.y >= 0) 
						{
								switchToKillMode();		
						}
						else 
						{
								flyControl.alert = true;
						}
				}
		}
		
						
		// NARRATION
		
		protected virtual IEnumerator timePause(float pauseTime)
		{
				yield return new WaitForSeconds(pauseTime);
				
				completeNarrativeBehaviour();
		}
		


		protected virtual void narratedWait()
		{
				strategicData.narratedTurretDirection = RotationDirection.Fixed;
				strategicData.narratedMoveIntention = GridDirection.None;
				narrativeBehaviour = NPCNarrativeBehaviour.None;
				animManager.stopAllAnimations();

				completeNarrativeBehaviour();	
		}

		

		protected virtual void narratedPause(float delay)
		{
				
				strategicData.narratedTurretDirection = RotationDirection.Fixed;
				strategicData.narratedMoveIntention = GridDirection.None;
				// Clearing the behaviour here stops heartBeat from starting another pause
				// coroutine every frame while this one waits.
				narrativeBehaviour = NPCNarrativeBehaviour.None;
		
				StartCoroutine(timePause(delay));
		}
		
		

		protected virtual void narratedMove(GridDirection moveDirection)
		{
				// The behaviour stays set until the base's callback fires, so heartBeat calls this
				// every frame; the base keeps only the first callback, so the repeats leave it
				// unchanged.
				strategicData.narratedMoveIntention = moveDirection;
				baseControl.setNarrativeCallback(completeNarrativeBehaviour);
				strategicData.narratedTurretDirection = RotationDirection.Fixed;
		}

		
		
		protected virtual void narratedTurn(RotationDirection rotationDirection)
		{
				strategicData.narratedTurretDirection = rotationDirection;
				turretControl.setNarrativeCallback(completeNarrativeBehaviour);
				strategicData.narratedMoveIntention = GridDirection.None;
		}
		
		
		protected virtual void narratedWeapon(bool fire)
		{
				strategicData.narratedFire = fire;
				strategicData.narratedTurretDirection = RotationDirection.Fixed;
				strategicData.narratedMoveIntention = GridDirection.None;

				completeNarrativeBehaviour();
		}



		internal virtual void switchToKillMode()
		{
				strategicData.mode = EnemyMode.Kill;
				strategicData.clearTactics = true;
				
				if (sirene_glow != null) sirene_glow.enabled = true;
		}
	
		protected virtual void resetNarrativeData()
		{
				strategicData.narratedMoveIntention = GridDirection.None;
				strategicData.narratedTurretDirection = RotationDirection.Fixed;
				strategicData.narratedFire = false;
		}
		
				
		// MAIN BEHAVIOUR
		public override void heartBeat()
		{
				EnemyMode mode = strategicData.mode;
				
				switch(mode)
				{
				
				
				case EnemyMode.Narrated: 
						
						// The behaviour is re-read every frame until it is cleared. The Start
						// cases hand control back to the AI in the named mode and finish
						// immediately.
						switch(narrativeBehaviour)
						{
						case NPCNarrativeBehaviour.StartAIGuard :
								strategicData.mode = EnemyMode.Guard;
								resetNarrativeData();
								completeNarrativeBehaviour();	
								break;
						case NPCNarrativeBehaviour.StartAIPatrol :
								strategicData.mode = EnemyMode.Patrol;
								resetNarrativeData();
								completeNarrativeBehaviour();	
								break;
						case NPCNarrativeBehaviour.StartAIKill :
								strategicData.mode = EnemyMode.Kill;
								resetNarrativeData();
								completeNarrativeBehaviour();	
								break;
												
						
						case NPCNarrativeBehaviour.PauseLong :
								narratedPause(heartControl.narrativePauseLong);
								break;
								
						case NPCNarrativeBehaviour.PauseShort :
								narratedPause(heartControl.narrativePauseShort);
								break;
								
						case NPCNarrativeBehaviour.Wait :
								narratedWait(); 
								break;

						
						case NPCNarrativeBehaviour.MoveZPos :
								narratedMove(GridDirection.ZPositiv);
								break; 
						
						case NPCNarrativeBehaviour.MoveXPos :
								narratedMove(GridDirection.XPositiv);
								break; 
						
						case NPCNarrativeBehaviour.MoveZNeg :
								narratedMove(GridDirection.ZNegativ);
								break; 
						
						case NPCNarrativeBehaviour.MoveXNeg :
								narratedMove(GridDirection.XNegativ);
								break; 	
												

						case NPCNarrativeBehaviour.TurnClock :
								narratedTurn(RotationDirection.Clock);
								break; 
						
						case NPCNarrativeBehaviour.TurnCounterclock :
								narratedTurn(RotationDirection.Counterclock);
								break; 
						
						case NPCNarrativeBehaviour.TurnAround :
								narratedTurn(RotationDirection.TurnAround);
								break; 			
						

						
						case NPCNarrativeBehaviour.StartFire :
								narratedWeapon(true);
								break;	
								
						case NPCNarrativeBehaviour.StopFire :
								narratedWeapon(false);
								break;	
						}		
						break;
						
						
				case EnemyMode.Guard :
				case EnemyMode.Patrol :
						// Guard and Patrol escalate only when the target is both visible and
						// within alert range.
						if (strategicData.targetVisible && strategicData.targetAlertRange)
						{
								switchToKillMode();
						}
						break;
			
				}
		
		
				// The siren stays lit only in Kill, Search and Randomly; every other mode switches
				// it off each frame.
				if (strategicData.mode != EnemyMode.Kill && 
						strategicData.mode != EnemyMode.Search &&
						strategicData.mode != EnemyMode.Randomly &&
						sirene_glow != null)
				{
						sirene_glow.enabled = false;	
				}
		
		}
}
