using UnityEngine;

public class NPCCraneControlDamageBeam : DamageTriggerPattern {

    // death on narrative timeline
    public NarrativeTimeline narrativeDeadTimeline;

    private NPCCraneControlBrain brainControl;
    private NPCCraneSaveData saveData;

    public void setUp(NPCCraneControlHeart heartControl) {

        brainControl = heartControl.brainControl;
        isVulnerable = heartControl.isVulnerable;

    }

    // explode sequence deactivates the crane - but no fully default inheritance, because we need the death state
    protected override void explode() {

        // Completing first lets a waiting timeline continue before callbacks are dropped and the
        // crane is switched off.
        brainControl.completeNarrativeBehaviour();
        brainControl.clearCallbacks();
        brainControl.deactivate();

        base.explode();
    }

    protected override void removeFromScene() {

        // Hides the crane before the death timeline starts.
        brainControl.removeFromScene();

        // preset point for narration end
        if (narrativeDeadTimeline != null) {
            narrativeDeadTimeline.switchOn();
        }
    }
}
