/*
 * Damage trigger for one eye: setUp takes the melt time and index from the heart and records the
 * start position; when the base class removes the eye, it marks the eye damaged and tells the
 * heart.
 */
using UnityEngine;

public class MotherControlEye : DamageTriggerPattern {

	internal bool eyeDamaged = false;
	private MotherControlHeart heartControl;
	private int eyeIndex;
	private Vector3 initialEyePosition;
	

	public void setUp (MotherControlHeart heartControl, int eyeIndex) {
		this.heartControl = heartControl;
		this.eyeIndex = eyeIndex;
		meltTime = heartControl.eyeMeltTime;
		initialEyePosition = damagedObject.localPosition;
	}
	

	public override void resetTrigger (bool active) {
		StopAllCoroutines();
		base.resetTrigger(active);
		eyeDamaged = !active;
		if (active) {
			damagedObject.localPosition = initialEyePosition;
		} else {
			// Uses the base removal, so resetting to damaged does not notify the heart again.
			base.removeFromScene();
		}
	}
	

	protected override void removeFromScene () {
		base.removeFromScene();
		eyeDamaged = true;
		heartControl.setEyeDamaged(eyeIndex);
	}
	
}
