/*
 * Hides the talk of every listed talk event without finalizing or resetting them, then finalizes
 * itself.
 */
using UnityEngine;

class NarrativeEventStopTimed : NarrativeEvent {

    public NarrativeEventTalk[] stoppedTalkEvents;

	public override void executeEvent ()
    {
        foreach (NarrativeEventTalk stoppedTalkEvent in stoppedTalkEvents)
        {
            stoppedTalkEvent.hideTalk();
        }

        finalizeEvent();
	}

}
