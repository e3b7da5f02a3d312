/*
 * Runs the looping action pattern of one tentacle. Awake records its hole's x and z, builds the
 * zapper, and sinks the tentacle to depth -10 with Update disabled. setTentacleActive enables
 * Update, which steps through tentaclePatternSteps. inAction holds the current step: Delay, Sleep,
 * Up and Attack clear it from a timer coroutine, and Down clears it when the tentacle reaches
 * depth. Attack also asks the zapper to fire on each frame and stops it when the timer ends.
 */
using UnityEngine;
using System.Collections;

public class TentacleControlState : MonoBehaviour {
		
	public Transform tentacle_trans;
	public TentacleAction[] tentaclePatternSteps;
	
	private BeamEmitterControl emitterControl;
	private TentacleControlZapper zapperControl;
	
	private int patternStep = -1;
	private int patternCount;
	
	public float attackDuration = 3;
	public float sleepDuration = 5;
	public float delayDuration = 0.3f;
	public float raiseSpeed = 5;
	public float raiseDuration = .8f;
	
	private float xPos;
	private float zPos;
	private float depth = -10f;
	private bool inAction;
	private LayerMask layerCollision = 134218240;

	
	public void Awake () {
		emitterControl = GetComponent<BeamEmitterControl>();
		zapperControl = new TentacleControlZapper(this, emitterControl);
		xPos = tentacle_trans.position.x;
		zPos = tentacle_trans.position.z;
		patternCount = tentaclePatternSteps.Length;
		initialize();
	}

	
	private void initialize () {
		tentacle_trans.position = new Vector3(xPos, depth, zPos);
		this.enabled = false;
	}
	

	/// <summary>
	/// Stops timers and any retreat, stops firing, and returns the tentacle to its hole with Update
	/// disabled. The pattern restarts at step 0 on the next activation.
	/// </summary>
	public void respawn () {
		StopAllCoroutines();
		
		patternStep = -1;
		inAction = false;
		
		zapperControl.respawn();
		initialize();
	}
	
	
	/// <summary>
	/// Disabling the component stops Update but not coroutines, so a retreat started here still
	/// runs while the component is disabled. Respawning callers pass true to skip it.
	/// </summary>
	public void setTentacleActive (bool active, bool respawning) {
		this.enabled = active;
		if (active == false && respawning == false) {
			StartCoroutine(retreatToHole());
		}
	}
	

	/// <summary>
	/// The step advances only when inAction is false, so each step's action repeats every frame
	/// until its timer or depth check releases it. Steps wrap back to 0 after the last one.
	/// </summary>
	public void Update () {
		if (inAction == false) {
			patternStep++;
			if (patternStep >= patternCount) {
				patternStep = 0;
			} 
		} 
		
		switch (tentaclePatternSteps[patternStep]) {
		case TentacleAction.Delay:
			if (!inAction) {
				StartCoroutine(timeDuration(delayDuration));
				inAction = true;
			}
			raise(true);
			break;
		case TentacleAction.Sleep:
			if (!inAction) {
				StartCoroutine(timeDuration(sleepDuration));
				inAction = true;
			}
			break;
		case TentacleAction.Attack:
			if (!inAction) {
				StartCoroutine(timeAttackPhase(attackDuration));
				inAction = true;
			}
			raise(true);
			zapperControl.attack();
			break;
		case TentacleAction.Down:
			if (!inAction) {
				inAction = true;
			}
			raise(false);
			break;
		case TentacleAction.Up:
			if (!inAction) {	
				StartCoroutine(timeRaisePhase());
				inAction = true;
			}
			raise(true);
			break;
		}
	}

	
	/// <summary>
	/// Casts upward 40 units from a point 4 above the tentacle, and a hit on the collision mask
	/// stops it rising.
	/// </summary>
	private bool checkAirCollision () {
		Vector3 detectPos = new Vector3(tentacle_trans.position.x, tentacle_trans.position.y + 4f, tentacle_trans.position.z);
		Ray detectRay = new Ray(detectPos, Vector3.up);
		bool hitDetected = Physics.Raycast(detectRay, 40, layerCollision);
		
		return hitDetected;
	}
	
	
	/// <summary>
	/// Moves by raiseSpeed per second, capped at y 0 going up and at depth going down. At 5 units
	/// per second, a full rise from -10 takes 2 seconds, longer than one 0.8-second Up step.
	/// </summary>
	private void raise (bool up) {
		float nextHeight = 0;
		
		if (up) {
			if (!checkAirCollision()) {
				nextHeight = tentacle_trans.position.y + (Time.deltaTime * raiseSpeed);
				if (nextHeight >= 0) {
					nextHeight = 0;
				}
			} else { 
				nextHeight = tentacle_trans.position.y;
			}
		} else {
			nextHeight = tentacle_trans.position.y - (Time.deltaTime * raiseSpeed);
			if (nextHeight <= depth) {
				nextHeight = depth;
				inAction = false;
			}
		}
		
		tentacle_trans.position = new Vector3(xPos, nextHeight, zPos);
	}
	
	
	private IEnumerator timeDuration (float duration) {
		yield return new WaitForSeconds(duration);
		inAction = false;
	}
	
	
	private IEnumerator timeRaisePhase () {
		yield return new WaitForSeconds(raiseDuration);
		inAction = false;
	}
	

	private IEnumerator timeAttackPhase (float duration) {
		yield return new WaitForSeconds(duration);
		zapperControl.stopAttack();
		inAction = false;
	}	
	
	
	/// <summary>
	/// Sinks at twice the raise speed each frame, then snaps exactly to depth because the last step
	/// may overshoot.
	/// </summary>
	private IEnumerator retreatToHole () {
		while (tentacle_trans.position.y > depth) {
			tentacle_trans.position = new Vector3(xPos, tentacle_trans.position.y - Time.deltaTime * raiseSpeed * 2, zPos);
			yield return null;
		}
		if (tentacle_trans.position.y <= depth) {
			tentacle_trans.position = new Vector3(xPos, depth, zPos);
		}
	}

	
}
