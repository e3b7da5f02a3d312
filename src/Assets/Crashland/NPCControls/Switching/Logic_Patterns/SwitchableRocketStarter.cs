/*
 * Starts the rocket moving when switched on and stops it when switched off, through
 * NPCRocketControlBrain on the same GameObject.
 */
using UnityEngine;

internal class SwitchableRocketStarter : SwitchablePattern {

	NPCRocketControlBrain rocketBrainControl;
	
	internal void Awake()
	{
		rocketBrainControl = GetComponent<NPCRocketControlBrain>();
	}
	
	override internal void switchOn()
	{
		base.switchOn();
		rocketBrainControl.startMovingRocket(0.4f);
	}
	
	override internal void switchOff ()
	{
		base.switchOff();
		rocketBrainControl.stopMovingRocket();
	}
}
