/*
 * Overrides completeEvent to disable Clark's collider and move clarkParts_trans to (0, 1000, 0).
 * It then sets the action scene's height to 0, keeping its x and z, and plays its
 * "CannonTransport" animation; audio plays only when a source is assigned.
 */
using UnityEngine;


// NarrativeEvent extension




// Specific event that triggers the Canon's separation sequence.
internal class NarrativeEventCannonClark : NarrativeEventTimed {
    
	public Collider clark_collider;
    public Transform clarkParts_trans;

    public Transform actionScene_trans;
    public Animation actionScene_anim;
    public AudioSource actionScene_audio;


	protected override void completeEvent() {
        clark_collider.enabled = false;
		clarkParts_trans.position = new Vector3(0,1000,0);
		

		actionScene_trans.position = new Vector3(actionScene_trans.position.x, 0, actionScene_trans.position.z);
        actionScene_anim.Play("CannonTransport");
        if (actionScene_audio != null)
			actionScene_audio.Play();
	}
}
