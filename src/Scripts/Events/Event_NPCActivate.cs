/*
 * Applies one chosen behaviour to every listed NPC brain at once and finalizes immediately,
 * without waiting for the behaviours to play out. Each loop casts its elements to
 * NPCCraneControlBrain, so every entry must be of that type or the cast throws
 * InvalidCastException. None, and any value without a case, only finalizes.
 */
using UnityEngine;

class NarrativeEventNPCActivate : NarrativeEvent {

    public NPCNarratablePattern[] npcBrainControls;

    public NPCNarrativeBehaviour actionNPC = NPCNarrativeBehaviour.None;

	public override void executeEvent () {

        switch (actionNPC)
        {
            case NPCNarrativeBehaviour.Dance:
                foreach (NPCCraneControlBrain brain in npcBrainControls)
                    brain.setDancing();
                break;

            case NPCNarrativeBehaviour.Shake:
                foreach (NPCCraneControlBrain brain in npcBrainControls)
                    brain.setShaking();
                break;

            case NPCNarrativeBehaviour.GestureOne:
                // The gesture cases differ only in the number passed to setGesture: GestureOne
                // gives 1, GestureTwo 2 and GestureThree 3.
                foreach (NPCCraneControlBrain brain in npcBrainControls)
                    brain.setGesture(1);
                break;

            case NPCNarrativeBehaviour.GestureTwo:
                foreach (NPCCraneControlBrain brain in npcBrainControls)
                    brain.setGesture(2);
                break;

            case NPCNarrativeBehaviour.GestureThree:
                foreach (NPCCraneControlBrain brain in npcBrainControls)
                    brain.setGesture(3);
                break;

            // Only sets talking to true; a NarrativeEventTalk with talkEnd set is one place in
            // these events that clears it.
            case NPCNarrativeBehaviour.Talk:
                foreach (NPCCraneControlBrain brain in npcBrainControls)
                    brain.setTalking(true);
                break;

            case NPCNarrativeBehaviour.StartIdle:
                foreach (NPCCraneControlBrain brain in npcBrainControls)
                    brain.setIdle();
                 break;
            case NPCNarrativeBehaviour.Deactivate:
                foreach (NPCCraneControlBrain brain in npcBrainControls)
                    brain.deactivate();
                break;

        }

        finalizeEvent();
	}

}
