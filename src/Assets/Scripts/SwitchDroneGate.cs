/*
 * Makes a touch switch that only drones can latch. A collider on the npcDronesBody layer marks the
 * plate occupied and, if it is powered and not yet connecting, connects it and switches on every
 * switchable. Its respawn snapshot is saved to the gate arrays of LevelSaveData instead of the
 * touch arrays.
 */
using UnityEngine;

internal class SwitchDroneGate : SwitchTouchOne
{
	public override void translateToFileData(LevelSaveData levelData, int index)
	{
		levelData.gatePowered[index] = storedIsPowered;
		levelData.gateConnecting[index] = storedConnecting;
		levelData.objectOnGate[index] = storedObjectOnSwitch;
	}

	public override void restoreFromFileData(LevelSaveData levelData, int index)
	{
		storedIsPowered = levelData.gatePowered[index];
		storedConnecting = levelData.gateConnecting[index];
		storedObjectOnSwitch = levelData.objectOnGate[index];
	}
	
	internal override void OnTriggerEnter(Collider enteringCollider)
	{
		GameObject triggerObject = enteringCollider.gameObject;
		// Unlike the base class, there is no objectOnSwitch guard here; the connecting flag alone
		// stops a second drone from switching the switchables on again.
		if (triggerObject.layer == (int)Layers.npcDronesBody) {
			objectOnSwitch = true;
			if (isPowered && !connecting) {
				setSwitchStatus(SwitchStatus.connected);
				connecting = true;
				sensorPlate.enabled = false;
				foreach (SwitchablePattern switchable in switchables) {
					switchable.switchOn();
				}
				if (soundOn) {
					if (!audioPowerOn.isPlaying) audioPowerOn.Play();
				}
			}
		}
	}
	
	internal override void OnTriggerExit(Collider leavingCollider)
	{
		GameObject triggerObject = leavingCollider.gameObject;
		if (triggerObject.layer == (int)Layers.npcDronesBody) {
			objectOnSwitch = false;
		}
	}

}
