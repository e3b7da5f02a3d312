/*
 * Moves an enemy's base across a grid one step at a time, from start to dest, with back holding
 * the last arrival point. setUp copies shared references from the heart. initialize resets every
 * field from the figure's position. setGridDestination starts a step and setGridArrival ends it,
 * and each writes to the shared strategic data that other components read. Subclasses add the
 * per-frame movement through heartBeat and translateBasePosition.
 */
using UnityEngine;

public class EnemyPatternBase : IEnemyComponent
{
		protected EnemyStrategicData strategicData;
		protected EnemyProceduresHelper helper;
		protected NPCControlTowel towelControl; 
		protected Transform figure_trans;
		protected Transform towel_trans;
		protected GridDirection currentDirection = GridDirection.None;

		internal float maxMoveSpeed;
		internal float patrolMoveSpeed;

		protected bool isMoving = false;
		protected Vector3 back;
		protected Vector3 dest;
		protected Vector3 start;
		/// <summary>
		/// Directions the next step may take: All while idle, otherwise whatever
		/// NPCProcedures.setGridDestination returned for the current step.
		/// </summary>
		protected GridDirection possibleDirections;

		private GenericCallback narrativeCallback = null;
		
		protected LayerMask layerCollision;
		
		public EnemyPatternBase (float maxMoveSpeed, float patrolMoveSpeed) 
		{
				this.maxMoveSpeed = maxMoveSpeed;
				this.patrolMoveSpeed = patrolMoveSpeed;
		
		}

		public bool forceInit = false;
		
		public virtual void setUp(EnemyPatternHeart heartControl)
		{
				strategicData = heartControl.strategicData;	
				helper = heartControl.proceduresHelper;	
				towelControl = heartControl.towelControl;
				figure_trans = heartControl.figure_trans;
				towel_trans = heartControl.towel_trans;	
				
				// Hoverbots test against the flying collision layer, and every other enemy type
				// tests against the move layer.
				if (heartControl.enemyType == EnemyType.Hoverbot)
				{
						layerCollision = Common.layerEnemyFlyingCollision;
				}
				else
				{
						layerCollision = Common.layerEnemyMoveCollision;
				}
						
		}
		
		protected virtual void initialize()
		{
				currentDirection = GridDirection.None;
				
				possibleDirections = GridDirection.All;
				
				isMoving = false;
				
				// All three points start at the figure's position, so an idle base has no pending
				// step and reports its own position as its destination.
				back = figure_trans.localPosition;
				dest = back;
				start = back;
				
				towel_trans.position = figure_trans.position;
				
				// update strategic data
				strategicData.baseReady = true;		
				strategicData.baseIsMoving = false;
				strategicData.baseDestX = dest.x;		
				strategicData.baseDestZ = dest.z;	
		}
		
		public virtual void restoreSavedState(EnemySaveData saveData)
		{
				// part 1
				figure_trans.localPosition = saveData.figureRespawnPosition;
				towel_trans.localPosition = figure_trans.position;
				
				// part 2
				initialize();
		}

		
		public virtual void saveCurrentState(EnemySaveData saveData)
		{
				// save fixed part of grid state
				saveData.figureRespawnPosition = dest;		
		}

		
		public virtual void setNarrativeCallback(GenericCallback callback)
		{
				// Only the first callback is kept; later ones are ignored until
				// clearNarrativeCallback empties the slot.
				if (narrativeCallback == null) narrativeCallback = callback;
		}

		public virtual void clearNarrativeCallback()
		{
				narrativeCallback = null;
		}
		
		
		
		
		protected virtual void setGridDestination(GridDirection moveDirection)
		{
				isMoving = true;
				
				currentDirection = moveDirection;

				// start and dest are passed by reference so the call can update them for the new
				// step.
				possibleDirections = NPCProcedures.setGridDestination(moveDirection, ref start, ref dest, figure_trans, towel_trans);
				
				// In Narrated mode the callback fires when the step begins, not when it arrives.
				if (strategicData.mode == EnemyMode.Narrated && narrativeCallback != null)
				{
					narrativeCallback();
				}
				
		}

		
		protected virtual void translateBasePosition(GridDirection moveDirection)
		{	

		
		}
		
		
				
		
		protected virtual void setGridArrival()
		{

				back.x = figure_trans.position.x;
				back.z = figure_trans.position.z;
				
				start.x = back.x;
				start.z = back.z;

				currentDirection = GridDirection.None;
				
				possibleDirections = GridDirection.All;
				
			
				isMoving = false;
		}

		public virtual void heartBeat()
		{

				
		
		}
}
