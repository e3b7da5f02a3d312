/*
 * Turns a weight plate into a socket for wire cubes. A box carrying a SwitchableBeamEmitter that
 * lands on the plate is powered directly, and the plate's switchable handling is redirected to
 * that emitter.
 */
using UnityEngine;

internal class SwitchGroundDuct : SwitchWeight
{
	private SwitchablePattern boxBeamEmitterControl;

	/// <summary>
	/// With no box on the plate, this does nothing in either direction.
	/// </summary>
	protected override void adjustSwitchables(bool on)
	{
		if (on && (boxBeamEmitterControl != null)) {
			boxBeamEmitterControl.switchOn();
		} else if (boxBeamEmitterControl != null) {
			boxBeamEmitterControl.switchOff();
		}
		
	}

	public override void respawn()
	{
		// The box reference is dropped first, so the base respawn runs with no emitter attached.
		boxBeamEmitterControl = null;
		
		base.respawn();
	}
	
	internal override void OnTriggerEnter(Collider enteringCollider)
	{
		GameObject enteringObject;
		
		enteringObject = enteringCollider.gameObject;
		if (enteringObject.layer == (int)Layers.wireCubes) {
			boxBeamEmitterControl = enteringObject.GetComponent<SwitchableBeamEmitter>();
			// A second box entering while one is already counted leaves objectOnSwitch unchanged
			// and is not switched on.
			if ((boxBeamEmitterControl != null) && !objectOnSwitch) {
				objectOnSwitch = true;
				if (isPowered) {
					setSwitchStatus(SwitchStatus.connected);
					boxBeamEmitterControl.switchOn();
					if (soundOn) {
						if (!audioPowerOn.isPlaying) audioPowerOn.Play();
					}					
				}
			}
		}
	}
	
	internal override void OnTriggerExit(Collider leavingCollider)
	{
		
		objectOnSwitch = false;
		
		if (isPowered && (boxBeamEmitterControl != null)) {
			setSwitchStatus(SwitchStatus.disconnected);
			
			boxBeamEmitterControl.switchOff();
		}
		
		boxBeamEmitterControl = null;
	}
	
}
