/*
 * Coordinates a boss fight of four stages, each ended by damaging a pair of eyes. Awake wires the
 * sibling stage, sensor and arm components to this hub and leaves the component disabled, so
 * Update only pumps the sensor and arm heartbeats after startMotherFight or after a respawn into a
 * stored sector. When both eyes of a pair are damaged, the heartbeats pause and that stage's
 * tentacles retract. Two seconds later the stage's ring explodes and its force field drops, and a
 * stage trigger then calls enterNextStage. updateRespawnSetup takes a checkpoint snapshot, and
 * respawn and the save-file methods read and write that snapshot.
 */
using UnityEngine;
using System.Collections;

public class MotherControlHeart : MonoBehaviour {

// Available to other scripts, internally unavailable to Unity Editor Inspector
	internal MotherControlStage stageControl;	
	internal MotherControlSensor sensorControl;
	internal MotherControlArm armControl;
	internal BeamEmitterControl emitterControl;
	
// Available to Unity Editor Inspector	
	public Transform clark_trans;
	public Transform clara_trans;
	public Transform clara_zerospace;
	public Transform clara_resting;
	public Transform base_trans;
	public Transform pseudoTarget_trans;
	public Transform arm_trans;
	public Transform weapon_trans;
	public Transform weaponHolder_trans;
	public Transform coreSphere_trans;
	public Transform motherSphere_game;
	public Transform motherSphere_animated;
	public Transform sphereLowerPrefab;
	public Transform sphereExplosionPrefab;
	public Transform armExplosionPrefab;
	
	public float viewAngle = 35f;
	internal int initialSectorIndex = -1;
	public float eyeMeltTime = 0.6f;
	
	public MotherControlEye[] eyeControls;
	public MotherControlRing[] ringControls;
	public MotherStageTrigger[] stageTriggers;
	public SwitchableDoorForceField[] stageForceFields;
	public TentacleCollection[] stageTentacles;
	public MotherControlBridge bridgeControl;
	
	private bool folded = true;
	public int storedSectorIndex = -1;
	private bool isBlocked = false;
	private bool[] storedEyesDamaged;
	private bool[] storedRingsDamaged;
	
	
	public void Awake () {
		folded = false;

		stageControl  = GetComponent<MotherControlStage>();
		sensorControl = GetComponent<MotherControlSensor>();
		armControl    = GetComponent<MotherControlArm>();
		emitterControl= GetComponent<BeamEmitterControl>();
		storedSectorIndex = initialSectorIndex;
		
		// Sized for eight eyes and four rings, the counts that setEyeDamaged and changeStage
		// index. eyeControls and ringControls must not be longer than this, or the setup loops run
		// past the arrays.
		storedEyesDamaged = new bool[8];
		storedRingsDamaged = new bool[4];
		for (int i=0; i<eyeControls.Length; i++) {
			eyeControls[i].setUp(this, i);
			storedEyesDamaged[i] = false;
		}
		for (int i=0; i<ringControls.Length; i++) {
			ringControls[i].setUp(this);
			storedRingsDamaged[i] = false;
		}
		
		for (int i=0; i<stageForceFields.Length; i++) {
			stageForceFields[i].switchOn();
		}
		
		stageControl.setUp(this);
		sensorControl.setUp(this);
		armControl.setUp(this);
		
		// Keeps Update, and so the sensor and arm heartbeats, off until startMotherFight or a
		// respawn into a stored sector enables it again.
		this.enabled = false;
	}

	
	/// <summary>
	/// Restores the checkpoint taken by updateRespawnSetup. It cancels pending stage coroutines,
	/// unpauses the components and resets the bridge. It then returns sensor, arm, base rotation,
	/// eyes, rings, triggers, tentacles and force fields to the stored sector and damage flags.
	/// </summary>
	public void respawn() { 
		StopAllCoroutines();
		isBlocked = false;

		sensorControl.pauseComponent(false);
		armControl.pauseComponent(false);
		bridgeControl.resetBridge();
		
		// Runs when the fight was not started in this session but a sector was stored, as after
		// restoreFromFileData. The animated sphere is lifted to y 2000 and the game sphere takes
		// its place, clara_trans is parented to clara_zerospace at the resting spot, and the
		// component is enabled.
		if (folded == false && storedSectorIndex >= 0) {
			Vector3 storedPos = motherSphere_animated.position;
			motherSphere_animated.position = new Vector3(motherSphere_animated.position.x, 2000, motherSphere_animated.position.z);
			motherSphere_game.position = storedPos;
			
			clara_trans.parent = clara_zerospace;
			clara_trans.position = clara_resting.position;
			folded = true;
			this.enabled = true;
		}
		
		sensorControl.respawn();
		armControl.respawn(storedSectorIndex);
		stageControl.respawn(storedSectorIndex);
		
		for (int i=0; i<eyeControls.Length; i++) {
			eyeControls[i].resetTrigger(!storedEyesDamaged[i]);
		}
		for (int i=0; i<ringControls.Length; i++) {
			ringControls[i].respawn(storedRingsDamaged[i]);
		}
		
		// Triggers from the stored sector onward are re-armed and earlier ones stay off. With
		// storedSectorIndex 1, trigger 0 is disabled and triggers 1 and up are enabled.
		for (int i=0; i<stageTriggers.Length; i++) {
			if (i>=storedSectorIndex) {
				stageTriggers[i].respawn(true);
			} else {
				stageTriggers[i].respawn(false);
			}
		}
		
		// Only the stored sector's tentacles are activated. Passing respawning true skips the
		// retreat animation, since respawn has already sunk them.
		for (int i=0; i<stageTentacles.Length; i++) {
			stageTentacles[i].respawn();
			
			if (i!=storedSectorIndex) {
				stageTentacles[i].activateTentacles(false, true);
			} else {
				stageTentacles[i].activateTentacles(true, true);
			}
		}
		for (int i=0; i<stageForceFields.Length; i++)
		{
			stageForceFields[i].switchOn();
		}
	} 
	
	
	/// <summary>
	/// Snapshots the current sector and each eye's and ring's damage flag as the checkpoint that
	/// respawn returns to.
	/// </summary>
	public void updateRespawnSetup () {
		storedSectorIndex = stageControl.currentSectorIndex;
		for (int i=0; i<eyeControls.Length; i++) {
			storedEyesDamaged[i] = eyeControls[i].eyeDamaged;
		}
		
		for (int i=0; i<ringControls.Length; i++) {
			storedRingsDamaged[i] = ringControls[i].ringDamaged;
		}
	} 


 	/// <summary>
 	/// Copies the checkpoint, not the live state, into the save data. Its eye and ring arrays must
 	/// hold at least eight and four entries.
 	/// </summary>
 	public void translateToFileData(LevelSaveData levelData, int index) {
 		levelData.motherSectorIndex = storedSectorIndex;
		for (int i=0; i<storedEyesDamaged.Length; i++) {
			levelData.motherEyesDamaged[i] = storedEyesDamaged[i];
		}
		for (int i=0; i<storedRingsDamaged.Length; i++) {
			levelData.motherRingsDamaged[i] = storedRingsDamaged[i];
		}
	}
	
	
	/// <summary>
	/// Loads the checkpoint from save data, and the next respawn call applies it to the scene.
	/// </summary>
	public void restoreFromFileData(LevelSaveData levelData, int index) {
		storedSectorIndex = levelData.motherSectorIndex;
		for (int i=0; i<storedEyesDamaged.Length; i++) {
			storedEyesDamaged[i] = levelData.motherEyesDamaged[i];
		}
		for (int i=0; i<storedRingsDamaged.Length; i++) {
			storedRingsDamaged[i] = levelData.motherRingsDamaged[i];
		}
	}
	
	
	/// <summary>
	/// Starts at sector 0 and delays the first tentacles by three seconds through
	/// delayFirstTentacles. Setting folded to true keeps a later respawn from redoing the sphere
	/// swap.
	/// </summary>
	public void startMotherFight () {
		this.enabled = true;
		folded = true;
		storedSectorIndex = 0;
		stageControl.currentSectorIndex = 0;
		armControl.setSector(0);
		StartCoroutine(delayFirstTentacles());
	}

	
	/// <summary>
	/// Eyes are paired by index: 0 and 1 for stage 0, up to 6 and 7 for stage 3. A stage completes
	/// only when the partner of the reported eye is already damaged; for example, eye 3 with eye 2
	/// already damaged completes stage 1.
	/// </summary>
	public void setEyeDamaged (int eyeIndex) {
 		switch (eyeIndex) {
		case 0: 
			if (eyeControls[1].eyeDamaged) {
				completeStage(0);
			}
			break;
		case 1: 
			if (eyeControls[0].eyeDamaged) {
				completeStage(0);
			}
			break;
		case 2: 
			if (eyeControls[3].eyeDamaged) {
				completeStage(1);
			}
			break;
		case 3: 
			if (eyeControls[2].eyeDamaged) {
				completeStage(1);
			}
			break;
		case 4: 
			if (eyeControls[5].eyeDamaged) {
				completeStage(2);
			}
			break;
		case 5: 
			if (eyeControls[4].eyeDamaged) {
				completeStage(2);
			}
			break;
		case 6: 
			if (eyeControls[7].eyeDamaged) {
				completeStage(3);
			}
			break;
		case 7: 
			if (eyeControls[6].eyeDamaged) {
				completeStage(3);
			}
			break;
		}
	}

	
	/// <summary>
	/// Freezes sensor and arm and blocks Update. It then retracts this stage's tentacles, with a
	/// retreat because respawning is false, before the delayed ring and force field change.
	/// </summary>
	private void completeStage (int stage) {
		sensorControl.pauseComponent(true);
		armControl.pauseComponent(true);
		isBlocked = true;

		if (stageTentacles != null) {
			stageTentacles[stage].activateTentacles(false, false);
		}
		StartCoroutine(changeStage(stage));
	}
	

	/// <summary>
	/// Two seconds after the pair is destroyed, the stage's ring explodes. Stages 0 to 2 hand off
	/// to the stage component, while stage 3 starts the sphere explosion instead of a next stage.
	/// </summary>
	private IEnumerator changeStage (int stage) {
		yield return new WaitForSeconds(2);
		
		ringControls[stage].explode();
		
		if (stage < 3) {
			stageControl.completeStage();
		} else {
			StartCoroutine(delaySphereExplosion());
		}
		
		if (stageForceFields != null) {
			stageForceFields[stage].switchOff();
		}
	}
	
	
	/// <summary>
	/// Called by a stage trigger. It unblocks the heartbeats and lets the stage component advance
	/// the sector and turn the base, then activates the tentacles at the new sector index.
	/// </summary>
	public void enterNextStage () {
		isBlocked = false;
		sensorControl.pauseComponent(false);
		armControl.pauseComponent(false);
		
		stageControl.enterNextStage();
		stageTentacles[stageControl.currentSectorIndex].activateTentacles(true, false);
	}
  
	
	public void Update () {
		if (isBlocked == false) {
			sensorControl.heartBeat();
			armControl.heartBeat();
		}
	}


	private IEnumerator delayFirstTentacles () {
		yield return new WaitForSeconds(3);
		stageTentacles[0].activateTentacles(true, false);
	}
	
	
	/// <summary>
	/// Spawns the lower sphere, sphere explosion and arm explosion prefabs at the current
	/// transforms. It then moves the core sphere and arm to y 1000 and returns clara_trans to its
	/// resting spot. The bridge extends four seconds later, about eight seconds after the last eye
	/// pair was damaged.
	/// </summary>
	private IEnumerator delaySphereExplosion () {
		yield return new WaitForSeconds(2);
		
		Instantiate(sphereLowerPrefab, coreSphere_trans.position, coreSphere_trans.localRotation);
		Instantiate(sphereExplosionPrefab, coreSphere_trans.position, coreSphere_trans.localRotation);
		Instantiate(armExplosionPrefab, arm_trans.position, arm_trans.localRotation);
		
		Vector3 heaven = new Vector3(coreSphere_trans.position.x, 1000, coreSphere_trans.position.z);
		coreSphere_trans.position = heaven;
		arm_trans.position = heaven;
		
		clara_trans.position = clara_resting.position;
		StartCoroutine(delayBridgeExtend());
	}
	
	private IEnumerator delayBridgeExtend () {
		yield return new WaitForSeconds(4);
		bridgeControl.extendBridge();
	}
	
}
