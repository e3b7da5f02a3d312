/*
 * Base for switchable objects. It tracks isPowered and switchableState, and subclasses hook power
 * changes by overriding setPowered.
 */
using UnityEngine;

public class SwitchablePattern : MonoBehaviour {
	
	public bool isPowered;
	protected SwitchableStatus switchableState;
	
	internal virtual void reset(){}
	
	internal virtual void switchOn()
	{
		setPowered(true);
		switchableState = SwitchableStatus.On;
	}
	
	/// <summary>
	/// Does nothing unless currently powered.
	/// </summary>
	internal virtual void switchOff()
	{
		if(isPowered == true)
		{
			setPowered(false);
			switchableState = SwitchableStatus.Off;
		}
	}
	
	internal virtual SwitchableStatus getSwitchableStatus()
	{
		return switchableState;
	}
	
	protected virtual void completeSetup(bool powered)
	{
		
	}
	
	protected virtual void setPowered(bool powered)
	{
		isPowered = powered;
	}
}
