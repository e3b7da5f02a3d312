/*
 * On the first layer 11 entry, starts the source, or unmutes it if it is already playing,
 * optionally sets looping, then disables the trigger.
 */
using UnityEngine;

internal class AudioTriggerSingleMusicEvent : MonoBehaviour {
	public AudioSource audioSource;
	public bool loop;

	private void Start () {
		audioSource.Stop();
	}
	
	private void OnTriggerEnter (Collider enteringCollider) {
		if (enteringCollider.gameObject.layer == 11) {
			if (audioSource.isPlaying) {
				audioSource.mute = false;
			} else {
				audioSource.Play();
			}
			if (loop) {
				audioSource.loop = true;
			}
			
			collider.enabled = false;
		}
	}
}
