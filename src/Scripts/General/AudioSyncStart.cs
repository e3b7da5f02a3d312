/*
 * Starts every AudioSource under this object in the same Start call, after turning Doppler off
 * and, when muteAll is set, muting each one first.
 */
using UnityEngine;

internal class AudioSyncStart : MonoBehaviour {
	public bool muteAll = false; // mute soundContainer going with this script
	AudioSource[] allAudioSources;
	
	private void Awake () {
		allAudioSources = GetComponentsInChildren<AudioSource>();
	}
	
	private void Start () {
		foreach (AudioSource a in allAudioSources) {
			a.dopplerLevel = 0f;
			if (muteAll) {
				a.mute = true;
			}
		}
		foreach (AudioSource a in allAudioSources) {
			a.Play();
		}
	}
}
