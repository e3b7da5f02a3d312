/*
 * Steps a drone through a list of grid directions, one at a time. Update hands the current
 * direction to the drone brain and then disables itself. The brain's callback,
 * digestedNarrativeEvent, re-enables this component, so the next Update sends the next direction.
 * After the last repetition, finalizeEvent clears the brain's narrated state and returns control
 * to the timeline.
 */
using UnityEngine;


// NarrativeEvent extension




// Lets one program a chain of moves for the Drone unit. As it reacts to commands, this integrates well
// with the rest of the system.
internal class NarrativeEventDroneMove : NarrativeEvent {

    public GridDirection[] narrativeDirections;


    public NPCDroneControlBrain droneBrainControl;



    private int moveIndex = 0;

    public int moveChainRepetitions = 1;
	private int repetitionsIndex = 0;
    




    public override void executeEvent() {
        this.enabled = true;
    }


    /// <summary>
    /// Example with 3 directions and moveChainRepetitions = 2: indices 0, 1 and 2 are sent. On the
    /// wrap, repetitionsIndex becomes 1 and index 0 is sent again, followed by 1 and 2. The next
    /// wrap makes repetitionsIndex 2, which is not below 2, so the event finalizes.
    /// </summary>
    internal void Update() {

        if (moveIndex < narrativeDirections.Length) {
			
            droneBrainControl.passNarrationEvent(narrativeDirections[moveIndex], new GenericCallback(digestedNarrativeEvent));
			
            this.enabled = false;
            moveIndex++;
			
        } else {
            moveIndex = 0;
			repetitionsIndex++;
			
			if (repetitionsIndex < moveChainRepetitions) {
				droneBrainControl.passNarrationEvent(narrativeDirections[moveIndex], new GenericCallback(digestedNarrativeEvent));
				this.enabled = false;
				moveIndex++;
			
			} else {
				finalizeEvent();
			
			}
		}
    }
	
	
	
	
	internal void digestedNarrativeEvent() {
		this.enabled = true;
	}
	
	
	
	internal override void finalizeEvent() {
		// Takes the drone out of narrated mode before the base class hands control back to the
		// timeline.
		droneBrainControl.setNarrated(false);
		
		base.finalizeEvent();
	}
    
	
	
	
	
	
	internal override void interruptResetEvent() {
		base.interruptResetEvent();
		
		
		this.enabled = false;
		
		moveIndex = 0;
		repetitionsIndex = 0;
	}
}
