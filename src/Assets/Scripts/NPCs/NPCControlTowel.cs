/*
 * Links one NPC towel to its NPCManagerTowel and asks whether a position would overlap any other
 * towel, leaving out its own. It answers false until setUp has been called.
 */
using UnityEngine;

public class NPCControlTowel : MonoBehaviour {

    private NPCManagerTowel towelManager;
    /// <summary>
    /// Stays -1 until setUp runs, which also leaves towelManager null.
    /// </summary>
    private int towelIndex = -1;

    public void setUp(int towelIndex, NPCManagerTowel towelManager) {
        this.towelIndex = towelIndex;
        this.towelManager = towelManager;
    }

    public bool checkTowelConflict(Vector3 targetPos) {

        if (towelManager != null) {
            return towelManager.checkTowelConflict(targetPos, towelIndex, false);
        }

        return false;
    }

}
