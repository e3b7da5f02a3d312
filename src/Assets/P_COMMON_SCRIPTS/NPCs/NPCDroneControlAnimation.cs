/*
 * Drives the drone's base and turret legacy Animation components for walking, docking, broken and
 * grapple states. Speeds are set per clip before cross-fading, and fastPlay multiplies them by
 * 1000 so a clip effectively jumps to its end. setDockingAnimation plays screwIn forward or
 * backward. A single shoutScrewAnimationEnd coroutine waits out every queued change before calling
 * the brain's finishScrewProcess with the final direction. reset clears that state, so the next
 * docking starts fresh.
 */
using UnityEngine;
using System.Collections;

internal class NPCDroneControlAnimation : MonoBehaviour {

	private Animation animationBase;
	private Animation animationTurret;

	public float animWalkSpeed = 1.5f;
	public float animScrewSpeed = 1.0f;
	public float animFlounderingSpeed = 2.0f;
	public float animRepairSpeed = 1.0f;
	public float animBreakDownSpeed = 1.0f;
	public float animBrokenLiftSpeed = 1.0f;
	private float animFastSpeed = 1000;
	
	private NPCDroneControlBrain brainControl;
	
	private bool runningInverse = false;
	private bool isScrewing = false;
	private int changeCount = 0;
	
	
	public void setUp (NPCDroneControlHeart heartControl) {
		// The heart's brain field is cast through object, and at runtime it must be an
		// NPCDroneControlBrain or the cast throws.
		brainControl = (NPCDroneControlBrain) (object) heartControl.brainControl;
		animationBase = heartControl.droneAnimBase_anim.animation;
		animationTurret = heartControl.droneAnimTurret_anim.animation;
	}


	internal void reset () {
		StopAllCoroutines();
		animationTurret.Stop();
		animationBase.Stop();
		runningInverse = false;
		isScrewing = false;
		changeCount = 0;
	}

	
	internal void adjustWalkAnimation (RelativeHeadDirection walkDirection, bool fastPlay) {
		float playSpeed = 1;
		if (fastPlay) { playSpeed = animFastSpeed; }
		
		animationTurret["standing"].speed = 1 * playSpeed;
		animationTurret.CrossFade("standing");
		
		// Back and Right play their clips at negative speed, running walkA and walkB in reverse,
		// while Forward and Left play them forward.
		switch (walkDirection) {
		case RelativeHeadDirection.None:
			animationBase["standing"].speed = 1 * playSpeed;
			animationBase.CrossFade("standing");
			break;
		case RelativeHeadDirection.Forward:
			animationBase["walkA"].speed = animWalkSpeed * playSpeed;
			animationBase.CrossFade("walkA");
			break;
		case RelativeHeadDirection.Back:
			animationBase["walkA"].speed = -animWalkSpeed * playSpeed;
			animationBase.CrossFade("walkA");
			break;
		case RelativeHeadDirection.Right:
			animationBase["walkB"].speed = -animWalkSpeed * playSpeed;
			animationBase.CrossFade("walkB");
			break;
		case RelativeHeadDirection.Left:
			animationBase["walkB"].speed = animWalkSpeed * playSpeed;
			animationBase.CrossFade("walkB");
			break;
		}
	}
	
	
	internal void setDockingAnimation (bool inverse, bool fastPlay, bool interrupt) {
		runningInverse = inverse;
		
		float playSpeed = 1;
		if (fastPlay) { playSpeed = animFastSpeed; }
		
		// Forward playback runs screwIn at normal speed, while inverse playback runs it backward
		// 1.4 times as fast.
		if (!inverse) {	
			animationBase["screwIn"].speed = animScrewSpeed * playSpeed;
			animationTurret["screwIn"].speed = animScrewSpeed * playSpeed;
			// Without interrupt, the clip restarts from its start or end. With interrupt, it keeps
			// its current time, so a reversal continues from mid-clip.
			if (!interrupt) {
				animationBase["screwIn"].time = 0;
				animationTurret["screwIn"].time = 0;
			}
		} else {
			animationBase["screwIn"].speed = -animScrewSpeed * 1.4f * playSpeed;
			animationTurret["screwIn"].speed = -animScrewSpeed * 1.4f * playSpeed;
			if (!interrupt) {
				animationBase["screwIn"].time = animationBase["screwIn"].length;
				animationTurret["screwIn"].time = animationTurret["screwIn"].length;
			}
		}
		
		animationBase.CrossFade("screwIn");
		animationTurret.CrossFade("screwIn");

		// Each call adds two to changeCount, one for each wait loop in shoutScrewAnimationEnd. The
		// coroutine is started only when none is running.
		changeCount = changeCount + 2;
		if (isScrewing == false) {
			StartCoroutine(shoutScrewAnimationEnd());
			isScrewing = true;
		}
	}
	
	
	/// <summary>
	/// Waits for forward playback to reach the end, then for reverse playback to reach zero, taking
	/// one count per loop, and restarts itself while counts remain. A single forward call goes 2,
	/// 1, 0 and reports false. Reversing mid-clip raises the count to 4, so this pass ends at 2 and
	/// the restarted pass ends at 0 and reports true.
	/// </summary>
	internal IEnumerator shoutScrewAnimationEnd () {
		while (!runningInverse && animationTurret["screwIn"].time < animationTurret["screwIn"].length) {
			yield return null;
		}
		changeCount--;		
		while (runningInverse && animationTurret["screwIn"].time > 0) {
			yield return null;
		}
		changeCount--;
		if (changeCount > 0) {
			StartCoroutine(shoutScrewAnimationEnd());
		} else {
			isScrewing = false;
			changeCount = 0;
			brainControl.finishScrewProcess(runningInverse);
		}
	}
	

	internal void setBrokenAnimation (DroneAnimPhase phase, bool fastPlay) {
		float playSpeed = 1;
		if (fastPlay) { playSpeed = animFastSpeed; }
		
		switch (phase) {
		case DroneAnimPhase.repairing:
			animationBase["repair"].speed = animRepairSpeed * playSpeed;
			animationTurret["repair"].speed = animRepairSpeed * playSpeed;
			animationBase.CrossFade("repair");
			animationTurret.CrossFade("repair");
			break;
		case DroneAnimPhase.brokenOnGround:
			animationBase["brokenDown"].speed = animBreakDownSpeed * playSpeed;
			animationTurret["brokenDown"].speed = animBreakDownSpeed * playSpeed;
			animationBase.CrossFade("brokenDown");
			animationTurret.CrossFade("brokenDown");
			break;
		case DroneAnimPhase.brokenLifted:
			animationBase["brokenLifting"].speed = animBrokenLiftSpeed * playSpeed;
			animationTurret["brokenLifting"].speed = animBrokenLiftSpeed * playSpeed;
			animationBase.CrossFade("brokenLifting");
			animationTurret.CrossFade("brokenLifting");
			break;
		}
	}
	
	
	/// <summary>
	/// Uses the floundering speed directly, with no fast-play option.
	/// </summary>
	internal void setGrappleHoldAnimation () {
		animationBase["floundering"].speed = animFlounderingSpeed;
		animationTurret["floundering"].speed = animFlounderingSpeed;
		animationBase.CrossFade("floundering");
		animationTurret.CrossFade("floundering");
	}
	
	
}
