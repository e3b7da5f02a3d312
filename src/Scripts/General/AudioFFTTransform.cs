/*
 * Drives a punch animation from an audio source's spectrum. While the source plays, it averages
 * the bins from windowStart up to windowEnd, scales the result by volume, subtracts an offset and
 * clamps it to 0..1. It then starts an iTween punch on the selected axes once the value exceeds
 * minimumAmplitude. itweenActive blocks a new punch until iTween calls itweenComplete on this
 * object.
 */
using UnityEngine;
using System.Collections;

public class AudioFFTTransform : MonoBehaviour {
	public AudioSource source;
	//if set to true - We will get debug log on console with amplitude amount.
	//If false it`s will not log on console!!!
	public GameObject toTransform;
	
	public FFTWindow FFTwindow;
	public bool DebugLogAmplitude = true;
	public int windowStart = 0;
	public int windowEnd = 1;
	public int sampleSize = 64;
	public float amplitudeMultiplier = 50;
	public float amplitudeSubtract;
	public float minimumAmplitude = 8;
	public float time = 0.3f;
	public bool xAxis = true;
	public bool yAxis;
	public bool zAxis;
	
	bool itweenActive;

	void Start () {
		// Clamps both bounds to 0..sampleSize once at Start, so later inspector changes are not
		// clamped.
		windowStart = Mathf.Clamp(windowStart, 0, sampleSize);
		windowEnd = Mathf.Clamp(windowEnd, 0, sampleSize);
	}
	
	void Update () {
		if (source.isPlaying) {
			float[] array = new float[sampleSize];
			source.GetSpectrumData(array, 0, FFTwindow);
			float spectrumData = array[windowStart];
			// With windowStart 0 and windowEnd 1 only bin 0 is summed and divided by 1; with 2 and
			// 5, bins 2, 3 and 4 are averaged.
			for (int a = windowStart + 1; a < windowEnd; a++) {
				spectrumData += array[a];
			}
			int windowRange = windowEnd - windowStart;
			// Equal bounds would divide by zero, so the range becomes 1 and the single bin at
			// windowStart is used as it is.
			if (windowRange == 0) {
				windowRange = 1;
			}
			spectrumData /= windowRange;
			spectrumData *= source.volume;
			float amplitude = Mathf.Clamp(spectrumData - amplitudeSubtract, 0, 1f);
			
			if (DebugLogAmplitude) {
				Debug.Log(amplitude);
			}
			
			Vector3 amplitudeVector;
			amplitudeVector = new Vector3();
			if (xAxis) {
				amplitudeVector.x = amplitude;
			}
			if (yAxis) {
				amplitudeVector.y = amplitude;
			}
			if (zAxis) {
				amplitudeVector.z = amplitude;
			}

			if (amplitude > minimumAmplitude && itweenActive == false) {
				itweenActive = true;
				
				Hashtable tweenHash = new Hashtable();
				
				tweenHash.Add("amount", amplitudeVector * amplitudeMultiplier);
				tweenHash.Add("time", time);
				tweenHash.Add("oncomplete", "itweenComplete");
				tweenHash.Add("oncompletetarget", gameObject);
				
				iTween.PunchPosition(toTransform, tweenHash);
			}
		}
	}
	
	public void itweenComplete () {
		itweenActive = false;
	}
}
