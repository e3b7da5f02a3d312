/*
 * Forwards activation and respawn calls to every tentacle in the group, and a missing array makes
 * both calls do nothing.
 */
using UnityEngine;

public class TentacleCollection : MonoBehaviour {
	
	public TentacleControlState[] tentacleControls;
	
		
	public void activateTentacles (bool active, bool respawning) {
		if (tentacleControls != null) {
			foreach (TentacleControlState tentacle in tentacleControls) {
				tentacle.setTentacleActive(active, respawning);
			}
		}
	}
	
	
	public void respawn () {
		if (tentacleControls != null) {
			foreach (TentacleControlState tentacle in tentacleControls) {
				tentacle.respawn();
			}
		}
	}
	
}
