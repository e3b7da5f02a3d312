/*
 * Plays walking audio for the character. Each frame it reads the move direction from the shared
 * base control. When movement begins it starts the looping servo sound and a chain of random step
 * sounds, and it stops them once two frames in a row are idle. The step coroutine reschedules
 * itself every stepInterval seconds for as long as the walking flags allow.
 */
using UnityEngine;
using System.Collections;

public class AudioClarkWalkSounds : MonoBehaviour {
	public float stepInterval = .22f; // how long till another step sound
	public GameObject controlCenter; // clark's brain
	public GameObject SoundContainerWalkSounds; // sounds to choose
	
	ClarkControlBase controlWalkbase;
	public GameObject walkServo;
	bool stillWalking;
	bool stepTimerStop;
	GridDirection lastMoveDirection;
	GridDirection moveDirection;
	
	AudioSource[] WalkSounds;

	void Awake () {
		WalkSounds = SoundContainerWalkSounds.GetComponentsInChildren<AudioSource>();
		controlWalkbase = Common.clarkBaseControl;
	}
	
	void Update () {
		// Keeping the previous direction means a single idle frame does not cut the sound;
		// stopping needs None on two consecutive frames.
		lastMoveDirection = moveDirection;
		moveDirection = controlWalkbase.getMoveDirection();
		
		if (moveDirection == GridDirection.None && lastMoveDirection == GridDirection.None && walkServo.audio.isPlaying ) {
			walkServo.audio.Stop();
			stepTimerStop = true;
			stillWalking = false;
		}
		else if (moveDirection != GridDirection.None && !stillWalking) { // Is moving & not moving before!
			stepTimerStop = false;
			if (!stillWalking) {
				// Clears any pending step chain so that only one series of step sounds runs at a
				// time.
				StopAllCoroutines();
				StartCoroutine(stepTimer());
			}
			walkServo.audio.Play();
			stillWalking = true;
		}
	}
	
	IEnumerator stepTimer () {
		// Integer Random.Range excludes the upper bound, so any child source can be picked.
		int randSound = Random.Range (0, WalkSounds.Length);
		WalkSounds[randSound].Play();
		
		yield return new WaitForSeconds (stepInterval);
		if (stillWalking && !stepTimerStop) {
			StartCoroutine(stepTimer());
		}
		else {
			stepTimerStop = false;
		}
	}
}
