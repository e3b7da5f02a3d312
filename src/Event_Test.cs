/*
 * Logs a message when started and otherwise runs as a plain timed event, for checking the event
 * chain.
 */
using UnityEngine;

// Event to test event system
class NarrativeEventTest : NarrativeEventTimed {

	
	protected override void completeEvent () {

        Debug.Log("Played Event");
	}

    internal override void interruptResetEvent()
    {
        base.interruptResetEvent();
    }
}
