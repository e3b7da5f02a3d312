/*
 * Plays one randomly chosen child AudioSource at full volume, waits a random number of whole
 * seconds, then repeats through a coroutine that calls playAndWait again.
 */
using System.Collections;
using UnityEngine;

public class AudioAmbientRandomPlayer : MonoBehaviour {
	public int minSilenceInterval = 15; // Minimum time ambient will wait after sound playback
	public int maxSilenceInterval = 25; // Maximum time ambient will wait after sound playback
	
	AudioSource currentAudioSource;
	AudioSource[] audioSources;
	int audioSourcesCount;
	int timeTillNextPlay;
	
	void Awake () {
		audioSources = GetComponentsInChildren<AudioSource>();
		audioSourcesCount = audioSources.Length;
	}
	
	void Start () {
		playAndWait();
	}
	
	void playAndWait () {
		// Integer Random.Range excludes the maximum, so the defaults give waits of 15 to 24
		// seconds, counted from the start of playback rather than its end.
		timeTillNextPlay = Random.Range(minSilenceInterval, maxSilenceInterval);
		
		int temp = Random.Range (0, audioSourcesCount);
		if (temp >= 0 && temp < audioSourcesCount) {
			currentAudioSource = audioSources[temp];
		}
		
		currentAudioSource.volume = 1.0f;
		currentAudioSource.Play();
		
		StartCoroutine(waitTimer());
	}
	
	internal IEnumerator waitTimer () {
		yield return new WaitForSeconds(timeTillNextPlay);
		playAndWait();
	}
}
