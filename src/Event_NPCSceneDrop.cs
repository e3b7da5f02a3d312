/*
 * Calls bringIntoScene(true) on every listed NPC brain, then finalizes at once; an empty array
 * just finalizes.
 */
using UnityEngine;


public class NarrativeEventNPCSceneDrop : NarrativeEvent {

    public NPCNarratablePattern[] npcBrainControls;

	public override void executeEvent ()
    {
        foreach (NPCNarratablePattern npcBrainControl in npcBrainControls)
        {
            npcBrainControl.bringIntoScene(true);
        }

        finalizeEvent();
	}
}
