/*
 * Damage trigger for an item box. It releases the grapple when the grapple holds this box. On
 * removal it hands the box to its spawner to be raised again and falls back to base removal only
 * when no spawner is set.
 */
using UnityEngine;

internal class ItemBoxDamageTrigger : DamageTriggerPattern {
	ClarkControlGrapple grappleControl;
	public ItemBoxSpawner boxSpawner;
	
	bool isGrappled = false;
	
	internal override void Awake () {
		base.Awake();
		grappleControl = Common.clarkGrappleControl;
	}

	internal void setGrappled ( bool grappled) {
		isGrappled = grappled;
	}

	protected override void additionalTriggerReaction () {
		// Both flags must hold, so a grapple on another object is left alone.
		if (isGrappled && grappleControl.isGrappling) {
			grappleControl.releaseGrapple(true);
			isGrappled = false;
		}
	}
	
	protected override void removeFromScene () {
		if (isGrappled && grappleControl.isGrappling) {
			grappleControl.releaseGrapple(true);
			isGrappled = false;
		}
		if (boxSpawner != null) {
			boxSpawner.respawnBox(transform, false);
		}
		else {
			base.removeFromScene();
		}
	}
}
