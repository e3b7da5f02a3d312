using UnityEngine;


// NarrativeEvent extension




// Specific event that starts a NPC Hopters motion. In this case, one has already set the route,
// and discovered narratives for the Hopters, through code in the Inspector. This Extension
// starts the given Hopter's vehicle control.
public class NarrativeEventHopter : NarrativeEvent {
    public NPCHopterControlBrain[] hopterControls;



	/// <summary>
	/// Starts every hopter, then finalizes at once without waiting for their routes.
	/// </summary>
	public override void executeEvent() {
		foreach(NPCHopterControlBrain hopterControl in hopterControls) {
			hopterControl.startHopter();
		}
		
		finalizeEvent();
	}
}
