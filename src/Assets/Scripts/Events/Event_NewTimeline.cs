/*
 * Deactivates the old timeline before activating the new one, skipping either if unset, then
 * finalizes at once.
 */
using UnityEngine;

class NarrativeEventNewTimeline : NarrativeEvent {

    public NarrativeTimeline newTimeline;
    public NarrativeTimeline oldTimeline;

	public override void executeEvent () {

        if (oldTimeline != null)
            oldTimeline.setActive(false);

        if (newTimeline != null)
            newTimeline.setActive(true);
        
        finalizeEvent();
	}
}
