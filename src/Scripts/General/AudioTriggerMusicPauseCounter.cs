/*
 * Mutes and unmutes the AudioSources under soundContainer in step with loops of the timer clip. A
 * self-restarting coroutine waits for the end of each loop. Once the script is triggered and
 * repeatsTillStart loops have passed, it counts loops and flips between play and pause every
 * playPauseRepeats loops. Mute is changed only when the state actually changes. A layer 11
 * collider entering sets the triggered flag and disables this trigger.
 */
using UnityEngine;
using System.Collections;

internal class AudioTriggerMusicPauseCounter : MonoBehaviour {
	public GameObject soundContainer;
	public GameObject soundTimerContainer;
	public bool hasBeenTriggered = true; // prevent activation early on start
	public int playPauseRepeats = 1; // how many loops are passed before pause
	public int repeatsTillStart; // not playing at start good if you e.g. want to start without monster.
	
	AudioSource[] audioSources;
	int soundTimerCounts;
	bool pauseState;
	bool lastPauseState;
	
	private void Awake() {
		audioSources = soundContainer.GetComponentsInChildren<AudioSource>();
		StartCoroutine(loopTimer());
		// Sources that start untriggered begin muted; with playPauseRepeats 1 the first counted
		// loop flips to pause, so they stay muted, and the next loop unmutes them.
		if (hasBeenTriggered == false) {
			foreach (AudioSource a in audioSources) {
				a.mute = true;
			}
		}
	}
	
	void OnTriggerEnter(Collider enteringCollider) {
		if (enteringCollider.gameObject.layer == 11) {
			hasBeenTriggered = true;
			collider.enabled = false;
		}
	}
	
	void playTheMotherfuckers () {
		foreach (AudioSource a in audioSources) {
			a.mute = false;
		}
	}
	
	void pauseTheMotherfuckers () {
		foreach (AudioSource a in audioSources) {
			a.mute = true;
		}
	}
	
	IEnumerator loopTimer () {
		// Waiting for the clip's remaining time places the next check at the end of the timer
		// clip's current loop.
		yield return new WaitForSeconds(
				soundTimerContainer.audio.clip.length - soundTimerContainer.audio.time);
		
		if (hasBeenTriggered) {
			if (repeatsTillStart > 0) {
				repeatsTillStart--;
				StartCoroutine(loopTimer());
				yield break;
			}
			soundTimerCounts++;
			// With playPauseRepeats 2, counts 1, 2, 3 and 4 give play, pause, pause, play, so each
			// state lasts two loops.
			if (soundTimerCounts != 0 && soundTimerCounts % playPauseRepeats == 0) {
				pauseState = !pauseState;
			}
			if ( !pauseState && pauseState != lastPauseState ) {
				playTheMotherfuckers();
			}
			if ( pauseState && pauseState != lastPauseState ) {
				pauseTheMotherfuckers();
			}
			lastPauseState = pauseState;
		}
		StartCoroutine(loopTimer());
	}
}
