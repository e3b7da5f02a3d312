/*
 * Extends the pattern drone brain so that removing or respawning the drone first silences the
 * alarm of its linked alert zone.
 */
using UnityEngine;

public class DarkDroneControlBrain : PatternDroneControlBrain {
	
	public EnemyAlertZone alertZone;
	
	
	public override void removeFromScene () {
		alertZone.silenceAlarm();
		base.removeFromScene();
	}
	
	
	public override void respawn (bool levelReset) {
		alertZone.silenceAlarm();
		base.respawn(levelReset);
	}

	
}
