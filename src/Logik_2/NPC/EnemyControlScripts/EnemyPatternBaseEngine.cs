/*
 * Adds an accelerating engine to grid movement. Each heartBeat picks a direction, either the
 * narrated intention or one toward the tactical destination. It checks that direction for towel
 * conflicts and nearby obstacles, then starts the step and advances the figure until it arrives.
 * Speed ramps up from the last engine ignition and is capped according to the mode, so a new step
 * in the same direction keeps its built-up speed. The frame ends by publishing readiness, motion
 * and destination to the strategic data.
 */
using UnityEngine;

public class EnemyPatternBaseEngine : EnemyPatternBase
{
		
		protected float acceleration;
		protected float patrolAcceleration;
		protected float baseReactionLag;
		
		/// <summary>
		/// Time.time at the last engine (re)start; speed is measured from this moment.
		/// </summary>
		protected float engineIgnitionTime;
		
		protected bool engineRunning = false;

		protected bool isRotating = false;

		protected GridDirection accelerationDirection = GridDirection.None;


		public EnemyPatternBaseEngine (
		float acceleration, 
		float maxMoveSpeed,
		float patrolAcceleration, 
		float patrolMoveSpeed,
		float baseReactionLag
		) : base(maxMoveSpeed, patrolMoveSpeed)
		{
				this.acceleration = acceleration;
				this.patrolAcceleration = patrolAcceleration;
				this.baseReactionLag = baseReactionLag;

		}
		
		
		protected override void initialize()
		{
				accelerationDirection = GridDirection.None;
				
				engineRunning = false;
				
				// update strategic data
				
				strategicData.baseMoveHeading = GridDirection.ZPositiv;
				strategicData.baseHitObstacle = false;

				base.initialize();
		}
		
		
		protected virtual void restartEngine(GridDirection moveDirection)
		{
				accelerationDirection = moveDirection;
			
				engineIgnitionTime = Time.time;
				
				engineRunning = true;	
		}
		
		
		protected virtual void stopEngine()
		{
				accelerationDirection = GridDirection.None;

				engineRunning = false;
		}
		
		
		protected virtual void adjustMovement(GridDirection moveIntention)
		{
				// The engine restarts only when it is stopped or the direction changes, so a step
				// that continues the previous direction keeps its current speed instead of ramping
				// from zero.
				if (!engineRunning | (accelerationDirection != moveIntention))
				{
						restartEngine(moveIntention);
				}
				
				setGridDestination(moveIntention);
		}

		
		protected override void translateBasePosition(GridDirection moveDirection)
		{	

				
				float moveSpeed = 0f;
					
				// && binds tighter than ||, so the trapped check applies only to Randomly, while
				// Patrol and Narrated always use the patrol values.
				if (strategicData.mode == EnemyMode.Patrol || 
						strategicData.mode == EnemyMode.Narrated || 
						strategicData.mode == EnemyMode.Randomly && !strategicData.enemyTrapped)
				{
						// Speed grows linearly with time since ignition and is clamped. For
						// example, patrolAcceleration 7 gives 3.5 after 0.5 s and reaches the
						// patrolMoveSpeed of 8 after about 1.14 s.
						moveSpeed = patrolAcceleration * (Time.time - engineIgnitionTime);		
						
						if (moveSpeed > patrolMoveSpeed) moveSpeed = patrolMoveSpeed;	
				}
				else
				{
						moveSpeed = acceleration * (Time.time - engineIgnitionTime);		
						
						if (moveSpeed > maxMoveSpeed) moveSpeed = maxMoveSpeed;	
				}

				
				bool reachedDestination = NPCProcedures.moveOnGrid(moveDirection, dest, moveSpeed, figure_trans);
				
				if (reachedDestination)
				{
						setGridArrival();	
				}
		}


		
		
	
		public override void heartBeat()
		{
				GridDirection tactialDirection = GridDirection.None;
				
				if (!isRotating)
				{
						// A narrated base finishes its current step before it takes the next
						// narrated intention.
						if (strategicData.mode == EnemyMode.Narrated)
						{
							if (currentDirection != GridDirection.None)
							{
								tactialDirection = currentDirection;	
							}
							else 
							{
								tactialDirection = strategicData.narratedMoveIntention;
							}
						}
						else
						{
							
							float deltaX = strategicData.tacticalDestX - figure_trans.position.x;
							float deltaZ = strategicData.tacticalDestZ - figure_trans.position.z;
								
							// Z is preferred: X is considered only when the Z offset is within the
							// reaction lag, and offsets inside the lag on both axes leave the
							// direction None. With a lag of 0.5, deltaZ 0.3 and deltaX -2 give
							// XNegativ.
							if (Mathf.Abs(deltaZ) > baseReactionLag)
							{
									if (deltaZ > baseReactionLag) tactialDirection = GridDirection.ZPositiv;
									else if  (deltaZ < -baseReactionLag) tactialDirection = GridDirection.ZNegativ;
							}
							else  
							{
									if (deltaX != 0)
									{
											if (deltaX > baseReactionLag) tactialDirection = GridDirection.XPositiv;
											else if  (deltaX < -baseReactionLag) tactialDirection = GridDirection.XNegativ;
									}
							}	
						} 
						
						
						
				}


				// The engine stops only once the base is idle with no direction, so a step in
				// progress always runs to arrival.
				if (tactialDirection == GridDirection.None && !isMoving && engineRunning)
				{
						stopEngine();
				} 
				else if (tactialDirection != GridDirection.None &&  tactialDirection != currentDirection &&
						(tactialDirection == possibleDirections || possibleDirections == GridDirection.All))
				{
						// A new direction is taken only if it differs from the current one and
						// possibleDirections allows it. The target cell is then checked for a
						// towel conflict and for a near collision, and either one blocks the step.
						bool conflictTowel = towelControl.checkTowelConflict(NPCProcedures.getVirtualGridDestination(figure_trans.position, tactialDirection));	
						
						bool obstacleAhead = NPCProcedures.checkNearCollision(figure_trans.position, tactialDirection, 0, layerCollision);
						
						if (!conflictTowel && !obstacleAhead)
						{
							
								adjustMovement(tactialDirection);
								
								strategicData.baseMoveHeading = tactialDirection;
								strategicData.baseHitObstacle = false;
						}
						else
						{
							
								// A blocked move stops the engine, so the next attempt ramps from
								// zero; the flag reports the blockage to other components.
								if (engineRunning) stopEngine();	
								
								strategicData.baseHitObstacle = true;
						}
				}
		


				if (isMoving) translateBasePosition(currentDirection);
				
		
				// baseReady tells other components whether the base can accept a new movement this
				// frame.
				if (!isMoving && !isRotating)
				{
						strategicData.baseReady = true;	// ready for new movement
				}
				else
				{
						strategicData.baseReady = false;	
				}
				
				strategicData.baseIsMoving = isMoving;
				strategicData.baseIsRotating = isRotating;
				strategicData.baseDestX = dest.x;
				strategicData.baseDestZ = dest.z;	
			

		}

}
