/*
 * Shows or hides the bubble according to showBubble, as if passing that flag directly, then
 * finalizes immediately.
 */
using UnityEngine;

class NarrativeEventSpeachSymbol : NarrativeEvent {

    public NarrativeSpeachBubble bubbleBillboard;
    public bool showBubble = true;

	public override void executeEvent ()
    {
        if (showBubble)
            bubbleBillboard.displaySpeachBubble(true);
        else
            bubbleBillboard.displaySpeachBubble(false);

        finalizeEvent();
	}
}
