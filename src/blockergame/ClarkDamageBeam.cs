/*
 * Damage trigger for Clark: a hit plays an extra sound; removal releases any grapple, then kills
 * Clark after one second unless preventRespawn was called.
 */
using UnityEngine;

public class ClarkDamageBeam : DamageTriggerPattern {

	public AudioSource audioBotOhOh;

	bool blockRespawn = false;
	float clarkKillDelay = 1.0f;

	public void preventRespawn(){
		blockRespawn = true;
	}
	protected override void additionalTriggerReaction(){
		audioBotOhOh.Play();
	}

	protected override void removeFromScene(){
		if(Common.clarkGrappleControl.isGrappling){
			Common.clarkGrappleControl.releaseGrapple(true);
		}
		base.removeFromScene();
		if(!blockRespawn){
			Common.clarkLifeManager.killClark(clarkKillDelay);
		}
	}
}
