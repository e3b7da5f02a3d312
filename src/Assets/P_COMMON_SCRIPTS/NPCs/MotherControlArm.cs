/*
 * Arm driven by MotherControlHeart: setUp copies shared references from the heart, and each
 * heartBeat turns the weapon holder toward a pseudo target at firePattern.armSpeed. When no step
 * is running, heartBeat takes the next WeaponPatternStep from MotherFirePattern. Aim steps move
 * the pseudo target at once, delay and pause steps wait in a coroutine, and Fire enables the beam
 * emitter only if the sensor sees Clark, then stops the beam after the fire duration.
 */
using UnityEngine;
using System.Collections;

public class MotherControlArm : MonoBehaviour {

	private BeamEmitterControl emitterControl;
	private MotherControlSensor sensorControl;
	private MotherFirePattern firePattern;
	private Transform clark_trans;
	private Transform pseudoTarget_trans;
	private Transform weaponHolder_trans;
	
	/// <summary>
	/// A negative value means no sector: heartBeat does nothing until setSector or setUp gives one.
	/// </summary>
	private int sectorIndex = -1;
	private bool isPausing = false;
	private bool isFiring = false;
	private bool inAction = false;
	
	// the L and R steps aim one grid cell beside Clark
	private float aimOffset = 5f;


	/// <summary>
	/// Must run before heartBeat or respawn, which use the references copied here.
	/// </summary>
	public void setUp (MotherControlHeart heartControl) {
		emitterControl = heartControl.emitterControl;
		sensorControl = heartControl.sensorControl;
		clark_trans = heartControl.clark_trans;
		pseudoTarget_trans = heartControl.pseudoTarget_trans;
		weaponHolder_trans = heartControl.weaponHolder_trans;
		firePattern = GetComponent<MotherFirePattern>();
		sectorIndex = heartControl.initialSectorIndex;
	}
	
	
	public void respawn (int storedSectorIndex) {
		// Coroutines stop first, so a pending timer cannot clear inAction later.
		StopAllCoroutines();
		inAction = false;
		if (isFiring) {
			stopFiring();
		}
		setSector(storedSectorIndex);
	}
	
	
	public void setSector (int sector) {
		sectorIndex = sector;
		firePattern.reset();
	}
	
	
	public void pauseComponent (bool pause) {
		isPausing = pause;
		if (pause && isFiring) {
			stopFiring();
		}
	}
	
	
	public void heartBeat () {
		if (isPausing == false && sectorIndex >= 0) {
			// Turns toward the pseudo target on every beat, even while a step runs.
			weaponHolder_trans.rotation = NPCProcedures.getRotationToTarget(weaponHolder_trans, pseudoTarget_trans.position, firePattern.armSpeed);
			
			// inAction allows one step at a time; aim steps clear it at once, and timed steps
			// clear it when their coroutine ends.
			if (inAction == false) {
				inAction = true;
				switch (firePattern.getNextStep()) {
				case WeaponPatternStep.L:
					aimBesideClark(-aimOffset);
					break;
				case WeaponPatternStep.C:
					aimBesideClark(0);
					break;
				case WeaponPatternStep.R:
					aimBesideClark(aimOffset);
					break;
				case WeaponPatternStep.DelayShort:
					StartCoroutine(timeDuration(firePattern.patternDelayShort));
					break;
				case WeaponPatternStep.PauseLong:
					StartCoroutine(timeDuration(firePattern.patternPauseLong));
					break;
				case WeaponPatternStep.Fire:
					// Without Clark in view no beam fires, but the fire phase still takes its full
					// time.
					if (sensorControl.clarkInViewCone) {
						fireWeapon();
					}
					StartCoroutine(timeFirePhase(firePattern.patternFireDuration));
					break;
				}
			}
		}
	}
	
	
	private void aimBesideClark (float offset) {
		// With right (1,0,0), Clark at (10,0,0) and offset 5, the target moves to (15,0,0).
		pseudoTarget_trans.position = clark_trans.position + weaponHolder_trans.right * offset;
		inAction = false;
	}
	
	
	private void fireWeapon () {
		emitterControl.enabled = true;
		isFiring = true;
	}
	
	
	private void stopFiring () {
		emitterControl.deactivateBeam();
		isFiring = false;
	}
	
	
	private IEnumerator timeDuration (float duration) {
		yield return new WaitForSeconds(duration);
		inAction = false;
	}
	
	
	private IEnumerator timeFirePhase (float duration) {
		yield return new WaitForSeconds(duration);
		// A pause may already have stopped the beam.
		if (isFiring) {
			stopFiring();
		}
		inAction = false;
	}
	
}
