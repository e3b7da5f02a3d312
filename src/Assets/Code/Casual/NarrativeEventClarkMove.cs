using UnityEngine;
using System.Collections;


// NarrativeEvent extension




// Lets one program a chain of moves for the Clark vehicle. As one can't be sure that the player
// hasn't already input an intended move, this extension mocks a player input, and queues the
// next move, after the mocked one has finished in its entirety.
//
// To use this exension, make sure that Clark as the main player vehicle is in the scene.

internal class NarrativeEventClarkMove : NarrativeEvent {




	public enum NarrativeMove {
		ZPos,
		XPos,
		ZNeg,
		XNeg,
		TurnClock,
		TurnCounterclock,
		DelayShort,
		DelayLong
	}


    public NarrativeMove[] narrativeMoves;
    public int moveChainRepetitions = 1;

    public GridDirection clarkInitialLookDirection = GridDirection.ZPositiv;






	private int moveIndex = 0;




	// Even the longer move chains start with aligning turret and base with the specified direction,
	// which ends either when the initial direction equals the player's view, or when the turret was
	// turned manually.

	// The garage scene has adjusted Clark's initial direction - don't change that scene setup.

	private int repetitionsIndex = 0;
	/// <summary>
	/// Stays false until the turret heading matches clarkInitialLookDirection; no move from
	/// narrativeMoves runs before that.
	/// </summary>
	private bool alignedAtStart = false;




	private ClarkControlBase clarkBaseControl;
	private ClarkControlTurret clarkTurretControl;




	internal override void Awake() {
		base.Awake();

		clarkBaseControl = Common.clarkBaseControl;
		clarkTurretControl = Common.clarkTurretControl;
	}



	public override void executeEvent() {
		this.enabled = true;
	}
	
	
	
	
	
	/// <summary>
	/// Runs only while enabled. executeEvent enables it and delays disable it, so each frame issues
	/// at most one command.
	/// </summary>
	internal void Update() {
		
		if (!alignedAtStart) {
			GridDirection currentHeading = clarkTurretControl.getTurretHeading();
			if (currentHeading == clarkInitialLookDirection) {
				alignedAtStart = true;
			
			} else {
			
			
				// In this case, one cannot know which way leads to the shortest turn.
				// So one can't say if the move was finished with one input, and
				// check if the right way was chosen!
				// The code should be run through a couple of times anyway for safety.
				
				bool twice = false;
				
				// Maps the current and target heading to a turn. For the opposite heading twice is
				// set, so alignedAtStart stays false and the heading is checked again next frame.
				NarrativeMove alignMove = NarrativeMove.TurnClock;
				switch (currentHeading) {
					case GridDirection.ZPositiv :
						switch (clarkInitialLookDirection) {
							case GridDirection.XPositiv :
								alignMove = NarrativeMove.TurnClock; 
								break;
							
							case GridDirection.XNegativ :
								alignMove = NarrativeMove.TurnCounterclock;
								break;
							
							case GridDirection.ZNegativ :
								alignMove = NarrativeMove.TurnCounterclock;
								twice = true;
								break;
						
						}
						break;
					
					
					case GridDirection.XPositiv :
						switch (clarkInitialLookDirection) {
							case GridDirection.ZNegativ :
								alignMove = NarrativeMove.TurnClock; 
								break;
							
							case GridDirection.ZPositiv :
								alignMove = NarrativeMove.TurnCounterclock;
								break;
							
							case GridDirection.XNegativ :
								alignMove = NarrativeMove.TurnCounterclock;
								twice = true;
								break;
						
						}
						break;
					
					
					case GridDirection.ZNegativ :
						switch (clarkInitialLookDirection) {
							case GridDirection.XPositiv :
								alignMove = NarrativeMove.TurnCounterclock; 
								break;
							
							case GridDirection.XNegativ :
								alignMove = NarrativeMove.TurnClock;
								break;
							
							case GridDirection.ZPositiv :
								alignMove = NarrativeMove.TurnClock;
								twice = true;
								break;
						
						}
						break;
					
					
					case GridDirection.XNegativ :
						switch (clarkInitialLookDirection) {
							case GridDirection.ZNegativ :
								alignMove = NarrativeMove.TurnCounterclock; 
								break;
							
							case GridDirection.ZPositiv :
								alignMove = NarrativeMove.TurnClock;
								break;
							
							case GridDirection.XPositiv :
								alignMove = NarrativeMove.TurnClock;
								twice = true;
								break;
						
						}
						break;
				}
				
				bool wasSuccessful = tryControllingClark(alignMove);
				
				// An accepted quarter turn counts as aligned without rechecking the heading.
				if (!twice && wasSuccessful) {
					alignedAtStart = true;
				}
			}
		
		} else if (moveIndex < narrativeMoves.Length) {
			// A move rejected because Clark is still turning or moving keeps its index and is
			// retried next frame.
			bool wasSuccessful = tryControllingClark(narrativeMoves[moveIndex]);
			if (wasSuccessful) {
				moveIndex++;
			}
		
		} else {
			// After the last move the chain wraps to index 0 and its first move is tried in the
			// same frame. moveChainRepetitions 3 runs the chain three times.
			moveIndex = 0;
			repetitionsIndex++;
			
			
			if (repetitionsIndex < moveChainRepetitions) {
				// If this first move fails, moveIndex stays 0 and the middle branch retries it
				// next frame.
				bool wasSuccessful = tryControllingClark(narrativeMoves[moveIndex]);
				if (wasSuccessful) {
					moveIndex++;
				}
			
			} else {
				
				finalizeEvent();
			
			}
		}
	}




    private bool tryControllingClark(NarrativeMove command) {
    	
		// Delays disable Update and the coroutine re-enables it. They always report success, so
		// the index advances at once.
		if(command == NarrativeMove.DelayShort || command == NarrativeMove.DelayLong) {
			
			this.enabled = false;
			
			
			switch(command) {
				case NarrativeMove.DelayShort:
					StartCoroutine(clarkDelay(delayShort));
					break;
					
				case NarrativeMove.DelayLong:
					StartCoroutine(clarkDelay(delayLong));
					break;
				
      		}
			
			return true;
			
			
		
		} else if (command == NarrativeMove.TurnClock || command == NarrativeMove.TurnCounterclock) {
			// Turns are only sent while the turret is idle; otherwise false is returned and the
			// move is retried.
			if (!clarkTurretControl.getIsTurning()) {
				
				PlayerInput input = InputRecyclePool.obtainInputContainer();
			
				switch (command) {
					case NarrativeMove.TurnClock:
						input.rotationIntent = RotationDirection.Clock;
						break;
					
					case NarrativeMove.TurnCounterclock:
						input.rotationIntent = RotationDirection.Counterclock;
						break;
				}
				
				input.receivedRotationInput = true;
				input.narratedInput = true;
				
				
				
				clarkTurretControl.reactOnInput(input);
				
				return true;
			}
		
		
		// No turning, run a move input on Clark
		} else {
			// Moves are only sent while the base reports no current move direction.
			if (clarkBaseControl.getMoveDirection() == GridDirection.None) {
				
				PlayerInput input = InputRecyclePool.obtainInputContainer();
				
			
				switch(command) {
					
					case NarrativeMove.ZPos :
						input.moveIntent = GridDirection.ZPositiv;
						break;
					
					case NarrativeMove.XPos :
						input.moveIntent = GridDirection.XPositiv;
						break;
					
					case NarrativeMove.ZNeg :
						input.moveIntent = GridDirection.ZNegativ;
						break;
					
					case NarrativeMove.XNeg :
						input.moveIntent = GridDirection.XNegativ;
						break;
				}
				
				
				
				input.receivedMoveInput = true;
				input.narratedInput = true;
				
				
				
				clarkBaseControl.reactOnInput(input);
				
				return true;
			}
		}
		
		
		// Reached only when the turret or base was busy.
		return false;
	}
	
	
	
	
	
	// Delay start //
	
	
	
	
	
	internal IEnumerator clarkDelay(float delay) {
		yield return new WaitForSeconds(delay);
		
		this.enabled = true;
	}
	
	
	
	
	
	
	
	
	// Interrupted reset time!
	
	internal override void interruptResetEvent() {
		
		base.interruptResetEvent();
		
		
		// Disabling and stopping coroutines keeps a pending delay from re-enabling Update after
		// the reset.
		this.enabled = false;
		StopAllCoroutines();

		// The next run starts again with alignment and the first repetition.
		moveIndex = 0;
		repetitionsIndex = 0;
		alignedAtStart = false;
	}



    /// <summary>
    /// Seconds, used by the DelayShort and DelayLong moves.
    /// </summary>
    public float delayShort = 0.4f;
    public float delayLong = 1.0f;
}
