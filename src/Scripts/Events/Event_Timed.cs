/*
 * Runs an event for duration seconds: executeEvent starts the countdown, then calls the
 * completeEvent hook that subclasses fill in, and the countdown's end calls finalizeEvent.
 */
using UnityEngine;
using System.Collections;

// base class for timed events. this prevents code duplication
public class NarrativeEventTimed : NarrativeEvent {

    // in seconds
    public float duration = 2.0f;

	public override void executeEvent()
    {
        StartCoroutine(waitEventDuration());

        completeEvent();
	}

    protected virtual void completeEvent()
    {

    }

    private IEnumerator waitEventDuration()
    {
        float timeStart = Time.time;

        while ((Time.time - timeStart) < duration)
        {
            // Resetting the start time while paused means the full duration runs again after a
            // pause, not only the remainder.
            if (Common.pauseGame)
                timeStart = Time.time;
            
            yield return null;
        }

        finalizeEvent();
    }

    internal override void finalizeEvent()
    {
        // Stops every coroutine on this component, including ones a subclass started.
        StopAllCoroutines();
        base.finalizeEvent();
    }

    internal override void interruptResetEvent()
    {
        StopAllCoroutines();
        base.interruptResetEvent();
    }
}
