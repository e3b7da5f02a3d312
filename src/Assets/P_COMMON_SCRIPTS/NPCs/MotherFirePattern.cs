/*
 * Cycles through an Inspector-set list of weapon pattern steps, wrapping back to the start, and
 * exposes speed and timing values alongside them.
 */
using UnityEngine;

public class MotherFirePattern : MonoBehaviour {
		
	public WeaponPatternStep[] patternSteps;
	private int stepsCount;
	
	private int currentStep = -1;
	
	public float armSpeed = 8f;
	public float patternFireDuration = 1.5f;
	public float patternPauseLong = 0.5f;
	public float patternDelayShort = 0.2f;
	
	
	public void Awake () {
		stepsCount = patternSteps.Length;
	}


	public void reset () {
		currentStep = -1;
	}
	

	/// <summary>
	/// With three steps it returns steps 0, 1, 2, then 0 again, and after reset the next call
	/// returns step 0. getCurrentStep needs a prior getNextStep.
	/// </summary>
	public WeaponPatternStep getNextStep () {
		currentStep++;
		if (currentStep >= stepsCount) {
			currentStep = 0;
		}
		return patternSteps[currentStep];
	}
	
	
	public WeaponPatternStep getCurrentStep () {
		return patternSteps[currentStep];
	}
	
}
