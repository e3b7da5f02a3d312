/*
 * Blocks the way with a collider until the player enters while the condition on the same
 * GameObject holds. It then opens the way for good. The passed state survives respawns and saves.
 */
using UnityEngine;

public class UtilityConditionCarryDroneBlock : MonoBehaviour, SwitchRespawnInterface {
	
	public Collider blockCollider;
	private UtilityConditionPattern condition;
	
	private bool checkedAlready = false;
	
	//variables for capsulation and respawn
	private bool passed = false;
	
	public void Awake()
	{
		condition = gameObject.GetComponent<UtilityConditionPattern>();
	}
	
	public void OnTriggerEnter(Collider enteringCollider)
	{
		if(!checkedAlready && enteringCollider.gameObject.layer == LayersAndTags.playerLayer)
		{
			// A failed check keeps the block enabled. A pass sets checkedAlready, so no further
			// checks run until a respawn that is not yet passed clears it.
			if(condition.checkCondition())
			{
				checkedAlready = true;
				blockCollider.enabled = false;
			}
			else
			{
				blockCollider.enabled = true;
			}
		}
	}
	
	public void respawn()
	{
		if(passed)
		{
			blockCollider.enabled = false;
		}
		else
		{
			blockCollider.enabled = true;
			checkedAlready = false;
		}
	}
	
	/// <summary>
	/// An open block counts as passed. At respawn it stays open, and otherwise it closes and can be
	/// checked again.
	/// </summary>
	public void updateRespawnSetup()
	{
		passed = !blockCollider.enabled;
	}
	
	public void translateToFileData(LevelSaveData levelData, int index)
	{
		levelData.blockersPassed[index] = passed;
	}
	
	public void restoreFromFileData(LevelSaveData levelData, int index)
	{
		passed = levelData.blockersPassed[index];
	}
}
