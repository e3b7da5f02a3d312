/*
 * Shows a dialog box for the event's duration, hides another speech bubble while it is up, plays
 * the component's audio and can flag an NPC as talking. If interruptable, finalizeEvent is
 * registered with the grapple control as a talk callback, and hideTalk clears it again. isHidden
 * lets finalizeEvent and interruptResetEvent call hideTalk only while the talk is showing, which
 * also restores the other bubble.
 */
using UnityEngine;

// Narrative Event to handle talking show and hide
class NarrativeEventTalk : NarrativeEventTimed {

    public bool interruptable = false;

    public CUIDialogBox dialogBox;
    public NarrativeSpeachBubble hideOtherBubble;

    public NPCNarratablePattern npcBrain;

    public bool talkStart = false;
    public bool talkEnd = false;

    private ClarkControlGrapple grappleControl;
    /// <summary>
    /// Set through setQueued by NarrativeEventNPCMove while it moves an NPC; while true,
    /// completeEvent leaves the NPC's talking state alone.
    /// </summary>
    private bool isQueud = false;
    private bool isHidden = true;
	
    internal override void Awake () {
        base.Awake();
        grappleControl = Common.clarkGrappleControl;
	}

	protected override void completeEvent () {

        isHidden = false;


        if (hideOtherBubble != null)
            hideOtherBubble.displaySpeachBubble(false);

        if (dialogBox != null)
            dialogBox.setDialogActivity(true);

        if (interruptable)
            grappleControl.registerTalkCallback(finalizeEvent);

        if (audio != null)
            audio.Play();

        if ((npcBrain != null) && (talkStart) && (!isQueud))
            npcBrain.setTalking(true);

	}

    internal override void finalizeEvent()
    {
        isQueud = false;

        // clean up just in case a different calling method is used
        if (!isHidden)
        {
            hideTalk();
        }

        if ((npcBrain) && (talkEnd))
            npcBrain.setTalking(false);

        base.finalizeEvent();
    }

    internal override void interruptResetEvent()
    {
        isQueud = false;
        
        if (!isHidden)
        {
            // Only an interrupted talk blocks the dialog; a normal finish just deactivates it.
            if (dialogBox != null)
                dialogBox.blockDialog(true);

            hideTalk();
        }

        // important to stop a repeated audio, that has not finished playing
        if (audio != null)
            audio.Stop();

        base.interruptResetEvent();
    }

    internal void hideTalk()
    {
        if (interruptable)
            grappleControl.registerTalkCallback(null);

        if (dialogBox != null)
            dialogBox.setDialogActivity(false);

        if (hideOtherBubble != null)
            hideOtherBubble.displaySpeachBubble(true);

        isHidden = true;
    }

    internal void setQueued(bool wait)
    {
        isQueud = wait;
    }
}
