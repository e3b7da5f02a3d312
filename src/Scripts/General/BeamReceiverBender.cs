/*
 * Relays a beam. When a layer 15 bullet touches this object, it hides the bullet's renderer,
 * enables the BeamEmitterControl components on the same object and, unless doubleFlowException is
 * set, makes the other receiver plates solid. Update tracks the bullet's distance. Once the bullet
 * is more than 1.3 units away, Update restores its renderer, deactivates the emitters, reopens the
 * plates and disables this component.
 */
using UnityEngine;

internal class BeamReceiverBender : BeamReceiverPattern {
	public Collider[] otherReceiverPlates; // these plates trigger too
	public bool doubleFlowException = false; // is a proud var name! the whole operation is limited
	BeamEmitterControl[] emitterControls; // not easy to find just any
	
	Transform receiver;
	Transform hittingBullet;
	Renderer impactSparkle;
	float triggerRadius = 1.3f;
	bool triggered = false;

	/// <summary>
	/// The emitters start disabled, so the relayed beam appears only while this receiver is hit.
	/// </summary>
	internal void Awake () {
		receiver = transform;
		emitterControls = GetComponents<BeamEmitterControl>();
		
		foreach (BeamEmitterControl a in emitterControls) {
			a.enabled = false;
		}
	}
	
	internal void OnTriggerEnter (Collider enteringCollider) {
		GameObject checkBullet = enteringCollider.gameObject;
		if (checkBullet.layer == 15) {
			triggered = true;
			hittingBullet = checkBullet.transform;
			impactSparkle = checkBullet.renderer;
			impactSparkle.enabled = false;
			// Re-enables Update so the bullet's distance is watched.
			enabled = true;
			foreach (BeamEmitterControl a in emitterControls) {
				a.enabled = true;
			}
			
			if (!doubleFlowException) {
				foreach (Collider c in otherReceiverPlates) {
					// With isTrigger off, these plates act as solid colliders and raise no trigger
					// events.
					c.isTrigger = false; // close the other holes
				}
			}
		}
	}
	
	internal void OnTriggerStay (Collider stayingCollider) {
		GameObject checkBullet = stayingCollider.gameObject;
		// The triggered flag keeps this from repeating the activation on every physics step while
		// the bullet stays inside.
		if (!triggered) { // in case we got a stucked situation and OnTriggerEnter was missed
			if (checkBullet.layer == 15) {
				triggered = true;
				hittingBullet = checkBullet.transform;
				impactSparkle = checkBullet.renderer;
				impactSparkle.enabled = false;
				enabled = true;
				foreach (BeamEmitterControl a in emitterControls) {
					a.enabled = true;
				}
				
				if (!doubleFlowException) {
					foreach (Collider c in otherReceiverPlates) {
						c.isTrigger = false; // close the other holes
					}
				}
			}
		}
	}
	
	internal void Update () {
		if ( hittingBullet != null ) {
			
			float distance = ( receiver.position - hittingBullet.position ).sqrMagnitude;
			
			// Comparing squared values, 1.69 here, avoids a square root.
			if ( distance > triggerRadius * triggerRadius ) {
				triggered = false;
				
				if ( impactSparkle != null ) {
					impactSparkle.enabled = true;
					impactSparkle = null;
				}
				hittingBullet = null;
				
				foreach (BeamEmitterControl control in emitterControls) {
					control.deactivateBeam();
				}
				
				// The plates reopen even when doubleFlowException kept them open.
				foreach (Collider c in otherReceiverPlates) {
					c.isTrigger = true; // reopen the other holes
				}
				
				enabled = false;
			}
		}
		
	}
}
