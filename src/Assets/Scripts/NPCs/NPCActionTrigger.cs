/*
 * Acts as a one-shot trigger volume. When a collider on the player layer enters, every listed NPC
 * receives the behaviour chosen in actionNPC, and then the trigger disables its own collider. It
 * also joins the respawn system: updateRespawnSetup records whether the collider is enabled,
 * respawn restores that state, and the two file methods copy the record to and from the level save
 * at the given index.
 */
using UnityEngine;

internal class NPCActionTrigger : MonoBehaviour, SwitchRespawnInterface {

    public NPCNarrativeBehaviour actionNPC = NPCNarrativeBehaviour.None;
    public NPCNarratablePattern[] npcBrainControls;

    private Collider colliderTrigger;

    /// <summary>
    /// Defaults to true, so the trigger is re-armed on respawn until a snapshot or loaded save says
    /// otherwise.
    /// </summary>
    private bool respawnActive = true;

    internal void Awake() {
        // The cached collider is used by every other method, so the object needs one.
        colliderTrigger = gameObject.collider;
    }

    public void respawn() {
        // Applies only the recorded state; changes made since the last snapshot are discarded.
        colliderTrigger.enabled = respawnActive;
    }

    public void updateRespawnSetup() {
        respawnActive = colliderTrigger.enabled;
    }

    public void translateToFileData(LevelSaveData levelData, int index) {
        // index must fall within npcTriggersActive; the same index is used when reading back.
        levelData.npcTriggersActive[index] = respawnActive;
    }

    public void restoreFromFileData(LevelSaveData levelData, int index) {
        respawnActive = levelData.npcTriggersActive[index];
    }



    public void activateTrigger(bool triggerActive) {
        // This changes the live collider only; respawn keeps the earlier recorded value until
        // updateRespawnSetup runs again.
        colliderTrigger.enabled = triggerActive;
    }

    internal void OnTriggerEnter(Collider enteringCollider) {

        // Colliders on other layers are ignored and the trigger stays armed.
        if (enteringCollider.gameObject.layer == LayersAndTags.playerLayer) {

            // None, and any value without a case, calls no NPC methods, but the trigger is still
            // disabled afterwards.
            switch (actionNPC) {

                case NPCNarrativeBehaviour.Dance:
                    foreach (NPCNarratablePattern npcBrain in npcBrainControls) {
                        npcBrain.setDancing();
                    }                    
                    break;

                case NPCNarrativeBehaviour.Shake:
                    foreach (NPCNarratablePattern npcBrain in npcBrainControls) {
                        npcBrain.setShaking();
                    }                    
                    break;

                case NPCNarrativeBehaviour.GestureOne:
                    foreach (NPCNarratablePattern npcBrain in npcBrainControls) {
                        npcBrain.setGesture(1);
                    }
                    break;

                case NPCNarrativeBehaviour.GestureTwo:
                    foreach (NPCNarratablePattern npcBrain in npcBrainControls) {
                        npcBrain.setGesture(2);
                    }
                    break;

                case NPCNarrativeBehaviour.GestureThree:
                    foreach (NPCNarratablePattern npcBrain in npcBrainControls) {
                        npcBrain.setGesture(3);
                    }
                    break;

                case NPCNarrativeBehaviour.Talk:
                    foreach (NPCNarratablePattern npcBrain in npcBrainControls) {
                        npcBrain.setTalking(true);
                    }
                    break;

                case NPCNarrativeBehaviour.StartIdle:
                    foreach (NPCNarratablePattern npcBrain in npcBrainControls) {
                        npcBrain.setIdle();
                    }
                    break;

                case NPCNarrativeBehaviour.Deactivate:
                    foreach (NPCNarratablePattern npcBrain in npcBrainControls) {
                        npcBrain.deactivate();
                    }
                    break;

                case NPCNarrativeBehaviour.BringIntoScene:
                    foreach (NPCNarratablePattern npcBrain in npcBrainControls) {
                        // true asks each NPC to come into the scene already activated.
                        npcBrain.bringIntoScene(true);
                    }
                    break;
            }

            // Disabling the collider stops further enter events, so the behaviour fires once per
            // arming.
            colliderTrigger.enabled = false;    //  '..deactivate'
        }
    }


}
