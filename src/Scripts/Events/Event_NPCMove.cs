/*
 * Drives one NPC through a list of behaviours, repeating the list a set number of times.
 * executeEvent only enables the component, and Update then hands one behaviour to the brain and
 * disables itself until digestedNarrativeEvent re-enables it. Listed talk events stay queued
 * during the run and are released in finalizeEvent.
 */
using UnityEngine;


class NarrativeEventNPCMove : NarrativeEvent {

    public NPCNarratablePattern npcBrainControl;
    public NPCNarrativeBehaviour[] narrativeBehaviours;

    public int repetitions = 1;

    public NarrativeEventTalk[] parallelTalks;

    private int behaviourIndex = 0;
    private int repetitionsIndex = 0;

	public override void executeEvent()
    {
        enabled = true;

        // let the parallel talks finish first
        foreach (NarrativeEventTalk parallelTalk in parallelTalks)
            parallelTalk.setQueued(true);
	}

    void Update()
    {
        if (behaviourIndex < narrativeBehaviours.Length)
        {
            npcBrainControl.passNarrationEvent(narrativeBehaviours[behaviourIndex] , new GenericCallback(digestedNarrativeEvent));
            enabled = false;
            behaviourIndex++;
        }
        else
        {
            behaviourIndex = 0;
            repetitionsIndex++;

            // A repetitions value of 0 loops forever. Example with behaviours [A, B] and
            // repetitions 2: A, B, wrap to repetitionsIndex 1, A, B, then a wrap to 2 finalizes.
            if ((repetitionsIndex < repetitions) | (repetitions == 0))
            {
                npcBrainControl.passNarrationEvent(narrativeBehaviours[behaviourIndex], new GenericCallback(digestedNarrativeEvent));
                enabled = false;
                behaviourIndex++;
            }
            else
            {
                finalizeEvent();
            }
        }

    }

    void digestedNarrativeEvent()
    {
        enabled = true;
    }

    internal override void finalizeEvent()
    {
        behaviourIndex = 0;
        repetitionsIndex = 0;
        npcBrainControl.setNarrated(false);

        foreach (NarrativeEventTalk parallelTalk in parallelTalks)
            parallelTalk.setQueued(false);

        base.finalizeEvent();
    }

    internal override void interruptResetEvent()
    {
        base.interruptResetEvent();

        enabled = false;
        behaviourIndex = 0;
        repetitionsIndex = 0;
    }
}
