/*
 * One-shot invisible trigger. The first hero to enter, or any collider when reactsOnOthers is set,
 * switches every listed switchable off or on as switchesOff says, and the trigger then disables
 * its own collider. Respawn restores the collider's enabled state from the last snapshot, which
 * Awake always takes.
 */
using UnityEngine;

internal class SwitchTouchInvisible : MonoBehaviour, SwitchRespawnInterface
{
	public bool switchesOff = true;
	public bool reactsOnOthers;
	public SwitchablePattern[] switchables;
	private bool storedActive;
	private Collider triggerCollider;
	
	internal void Awake()
	{
		triggerCollider = collider;
		
		updateRespawnSetup();
	}
	
	public void respawn()
	{
		triggerCollider.enabled = storedActive;
	}
	
	public void updateRespawnSetup()
	{
		storedActive = triggerCollider.enabled;
	}
	
	public void translateToFileData(LevelSaveData levelData, int index)
	{
		levelData.invisibleActive[index] = storedActive;
	}
	
	public void restoreFromFileData(LevelSaveData levelData, int index)
	{
		storedActive = levelData.invisibleActive[index];
	}
	
	public void activateTrigger(bool triggerActive)
	{
		collider.enabled = triggerActive;
	}
	
	internal virtual void OnTriggerEnter(Collider enteringCollider)
	{
		if ((enteringCollider.gameObject.layer == (int)Layers.hero) | reactsOnOthers) {

			if (switchesOff) {
				foreach (SwitchablePattern switchable in switchables) {
					switchable.switchOff();
				}
			} else {
				foreach (SwitchablePattern switchable in switchables) {
					switchable.switchOn();
				}
			}
			
			// Disabling the collider makes the trigger fire only once, until respawn or
			// activateTrigger enables it again.
			triggerCollider.enabled = false;
		}
		
	}
}
