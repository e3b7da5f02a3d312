/*
 * At each loop boundary of the timer clip, unmutes the AudioSources under soundContainer while a
 * toggle is on and mutes them while it is off. A layer 11 collider entering flips the toggle; with
 * oneShot the trigger then disables itself, allowing a single flip. repeatsTillStart boundaries
 * pass silently before the first unmute.
 */
using UnityEngine;
using System.Collections;

internal class AudioTriggerMusicPlayInTime : MonoBehaviour {
	public GameObject soundContainer; // sounds to play
	public GameObject soundTimerContainer;// timer to start and end
	public bool oneShot;
	public bool hasBeenTriggered = false; // prevent activation early on start
	public int repeatsTillStart = 1; // not playing at start good if you e.g. want to start without monster.

	AudioSource[] audioSources;
	float soundTimerContainerLength;
	
	private void Awake () {
		audioSources = soundContainer.GetComponentsInChildren<AudioSource>();
		StartCoroutine(loopTimer());
		
		soundTimerContainerLength = soundTimerContainer.audio.clip.length;
	}
	
	private void OnTriggerEnter (Collider enteringCollider) {
		if (enteringCollider.gameObject.layer == 11) {
			hasBeenTriggered = !hasBeenTriggered;
			if (oneShot) {
				collider.enabled = false;
			}
		}
	}
	
	void playTheMotherfuckers () {
		foreach (AudioSource a in audioSources) {
			a.mute = false;
		}
	}
	
	void muteTheMotherfuckers () {
		foreach (AudioSource a in audioSources) {
			a.mute = true;
		}
	}
	
	IEnumerator loopTimer () {
		yield return new WaitForSeconds(
				soundTimerContainerLength - soundTimerContainer.audio.time);
		if (hasBeenTriggered) {
			// The countdown only advances on boundaries reached while the toggle is on.
			if (repeatsTillStart > 0) {
				repeatsTillStart--;
			}
			else {
				playTheMotherfuckers();
			}
			StartCoroutine(loopTimer());
		} else {
			muteTheMotherfuckers();
			StartCoroutine(loopTimer());
		}
	}
}
