/*
 * Switches on every listed switchable when a collider enters, and switches them all off when one
 * leaves. Colliders on the two clark layers are ignored.
 */
using UnityEngine;

internal class SwitchingTriggerStay : MonoBehaviour {

	public SwitchablePattern[] switchables;
	
	public void activateTrigger(bool triggerActive){
		collider.enabled = triggerActive;
	}
	
	internal void OnTriggerEnter(Collider enteringCollider){
		if(enteringCollider.gameObject.layer != LayersAndTags.clarkGrappleLayer && enteringCollider.gameObject.layer != LayersAndTags.clarkMechLayer)
		{
			foreach(SwitchablePattern item in switchables)
			{
				item.switchOn();
			}
		}
	}
	
	/// <summary>
	/// Any single qualifying exit switches everything off, even if other qualifying colliders
	/// remain inside.
	/// </summary>
	internal void OnTriggerExit(Collider leavingCollider){
		if(leavingCollider.gameObject.layer != LayersAndTags.clarkGrappleLayer && leavingCollider.gameObject.layer != LayersAndTags.clarkMechLayer)
		{
			foreach(SwitchablePattern item in switchables)
			{
				item.switchOff();
			}
		}
	}
}
