/*
 * Gathers every NPC towel in the scene and registers itself with Clark's towel control. Each towel
 * is given its index and a reference back here, and its transform is cached for overlap checks.
 * checkTowelConflict reports true if the target position overlays another towel, or Clark's towel
 * when the caller is not Clark.
 */
using UnityEngine;

public class NPCManagerTowel : MonoBehaviour {

    public NPCControlTowel[] towelControls;
    
    private ClarkControlTowel clarkTowelControl;

    private Transform[] towelTransforms;
    private int towelCount;

    public void Awake() {

        clarkTowelControl = Common.clarkTowelControl;
        clarkTowelControl.connectManager(this);

        if (towelControls != null) {
            towelCount = towelControls.Length;
        }


        if (towelCount > 0) {
            towelTransforms = new Transform[towelCount];

            for (int i = 0; i < towelCount; i++) {
                towelTransforms[i] = towelControls[i].gameObject.transform;
                towelControls[i].setUp(i, this);                
            }
        }

        // Only the conflict checks are needed, so per-frame updates are switched off.
        enabled = false;
    }


    public bool checkTowelConflict(Vector3 targetPos, int towelIndex, bool isClark) {
        if (towelCount > 0) {

            for (int i = 0; i < towelCount; i++) {
                // The caller's own index is skipped, so a towel never conflicts with itself.
                if (i != towelIndex) {
                    if (NPCProcedures.checkPointOverlay(targetPos, towelTransforms[i].position)) {
                        return true;
                    }
                }

                // The Clark check sits inside the loop, so it runs only when at least one NPC
                // towel exists.
                if ( ! isClark) {
                    if (clarkTowelControl.checkClarkTowelConflict(targetPos)) {
                        return true;
                    }
                }

            }
        }

        return false;
    }
}
