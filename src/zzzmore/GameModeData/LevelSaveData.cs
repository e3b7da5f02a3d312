/*
 * Serializable snapshot of one level's state, laid out as parallel arrays: each object kind gets
 * one array per stored property, all indexed alike, so entry i of every drone array describes the
 * same drone. Vectors and quaternions are split into separate X, Y, Z and W float arrays. The
 * counting constructor sizes each group from the counts it receives and leaves a group's arrays
 * null when its count is zero, so readers must null-check before indexing. The empty constructor
 * leaves everything null or at its default.
 */
using UnityEngine;

[System.Serializable]
public class LevelSaveData{
	
	//Clark
	public float[] clarkXYZPositions;
	/// <summary>
	/// Always four slots, one per quaternion component, beside the three-slot position array; the
	/// counting constructor allocates both even when every count is zero.
	/// </summary>
	public float[] clarkXYZWRotations;
	/// <summary>
	/// A single value rather than an array, so it exists in every instance and starts false.
	/// </summary>
	public bool clarkGrappling;
	//Drones
	public float[] dronesXPositions;
	/// <summary>
	/// Drone arrays are parallel: index i in the position, rotation, mode, color and flag arrays
	/// describes the same drone, and all eleven either have length droneCount or are all null.
	/// </summary>
	public float[] dronesYPositions;
	public float[] dronesZPositions;
	public float[] dronesXRotations;
	public float[] dronesYRotations;
	public float[] dronesZRotations;
	public float[] dronesWRotations;
	/// <summary>
	/// Mode and color are kept as ints, one per drone.
	/// </summary>
	public int[] droneModes;
	public int[] droneColors;
	public bool[] targetDrone;
	public bool[] narratedDrone;
	//Enemies
	public float[] enemiesXPositions;
	/// <summary>
	/// Enemy position axes plus int turret heading, base heading and mode: six arrays indexed alike
	/// and sized by enemiesCount.
	/// </summary>
	public float[] enemiesYPositions;
	public float[] enemiesZPositions;
	public int[] enemiesTurretHeadingInt;
	public int[] enemiesBaseHeadingInt;
	public int[] enemiesModeInt;
	//NPCS
	public float[] npcsXPositions;
	/// <summary>
	/// Seven NPC arrays in the same parallel layout, each of length npcsCount.
	/// </summary>
	public float[] npcsYPositions;
	public float[] npcsZPositions;
	public int[] npcsBaseHeadingInt;
	public int[] npcsTurretHeadingInt;
	public int[] npcsModes;
	public int[] npcsBehaviours;
	//Items/Hazards
	public float[] boxesXPositions;
	/// <summary>
	/// Box pose split into three position floats and four rotation floats per box, all of length
	/// boxesCount.
	/// </summary>
	public float[] boxesYPositions;
	public float[] boxesZPositions;
	public float[] boxesXRotations;
	public float[] boxesYRotations;
	public float[] boxesZRotations;
	public float[] boxesWRotations;
	//Touch Sensors
	public bool[] touchPowered;
	/// <summary>
	/// Touch sensor flags share one index per sensor across the three arrays.
	/// </summary>
	public bool[] touchConnecting;
	public bool[] objectOnTouch;
	//Gates
	public bool[] invisibleActive;
	/// <summary>
	/// Gate flags are sized by gateCount, while invisibleActive has its own invisibleCount, so an
	/// index into one group does not carry over to the other.
	/// </summary>
	public bool[] gatePowered;
	public bool[] gateConnecting;
	public bool[] objectOnGate;
	//Weights
	public bool[] weightPowered;
	/// <summary>
	/// Both weight arrays share weightCount and one index per weight.
	/// </summary>
	public bool[] objectOnWeight;
	//Conductors
	public bool[] conductorsPowered;
	//Accumulators
	public int[] accumulatedOns;
	//Slide Ups
	public bool[] slideUpOpen;
	//Slide Triples
	public bool[] slideTripleOpen;
	//ForceFields
	public bool[] forceFieldsOpen;
	//Bridges
	public bool[] bridgesRaiseClosed;
	/// <summary>
	/// Shares its index and length with bridgesRaiseClosed; both are sized by bridgeRaiseCount.
	/// </summary>
	public bool[] bridgeRaiseBlocked;
	//Oscillator
	public bool[] oscillatorsPowered;
	/// <summary>
	/// Oscillator power, contact and int angle arrays share oscillatorCount and one index per
	/// oscillator.
	/// </summary>
	public bool[] oscillatorContacting;
	public int[] oscillatorAngles;
	//Emitters
	public bool[] emittersPowered;
	/// <summary>
	/// Rotating, moving and charging emitters each have their own count, so their indices are
	/// separate from emittersPowered, which covers plain emitters plus portal slots.
	/// </summary>
	public bool[] emittersRotPowered;
	public bool[] emittersMovePowered;
	public int[] emittersMoveDirection;
	public float[] emittersMoveAxisPos;
	public bool[] emittersChargerPowered;
	public bool[] emittersCharged;
	//Portals
	public bool[] portalsPowered;
	//Respawn(Physical) Point
	public bool[] respawnPointsActive;
	//Respawn(Drone) Point
	public bool[] respawnDroneActive;
	//Respawn(Enemy) Point
	public bool[] respawnEnemyActive;
	//Blockers
	public bool[] blockersPassed;
	//Sockets
	public bool[] socketsPowered;
	//Programmers
	public bool[] programmerPowered;
	//Repairs
	public bool[] repairsAOpen;
	/// <summary>
	/// Three repair arrays share repairCount and one index per repair.
	/// </summary>
	public bool[] repairsBOpen;
	public bool[] repairsPowered;
	//Barriers
	public bool[] barriersOpen;
	//Elevators
	public bool[] elevatorsArrived;
	/// <summary>
	/// Shares elevatorCount and its index with elevatorsArrived.
	/// </summary>
	public bool[] elevatorsClosed;
	//Narratives
	public bool[] narrativeActive;
	/// <summary>
	/// Narrative arrays share narrativeCount; the current event is stored as an int.
	/// </summary>
	public bool[] narrativePlayedAlready;
	public int[] narrativeCurrentEvent;
	//Performance Triggers
	public bool[] performanceZonesEntered;
	/// <summary>
	/// Three performance arrays share performanceTriggerCount.
	/// </summary>
	public bool[] performanceZonesComplete;
	public bool[] performanceTriggersActive;
	//Bubbles
	public bool[] bubblesActive;
	//NPC Triggers
	public bool[] npcTriggersActive;
	//Juggernaut
	public bool juggernautPowered;
	/// <summary>
	/// Juggernaut and grinder fields are single values with no count, so they exist in every
	/// instance, defaulting to false or 0, whether or not the level has them.
	/// </summary>
	public bool juggernautGoal;
	public bool juggernautCalledForHit;
	public bool juggernautCompleteHit;
	public float juggernautXPos;
	public float juggernautYPos;
	public float juggernautZPos;
	//Grinder
	public bool grinderPowered;
	//Hopters
	public int[] hoptersStep;
	/// <summary>
	/// Hopter arrays and the hopObject arrays below all have length hopterCount, so index i covers
	/// one hopter and its matching object pose.
	/// </summary>
	public bool[] hoptersGrapple;
	public float[] hoptersXPosition;
	public float[] hoptersYPosition;
	public float[] hoptersZPosition;
	public float[] hoptersXRotation;
	public float[] hoptersYRotation;
	public float[] hoptersZRotation;
	public float[] hoptersWRotation;
	public float[] hopObjectXPosition;
	public float[] hopObjectYPosition;
	public float[] hopObjectZPosition;
	public float[] hopObjectXRotation;
	public float[] hopObjectYRotation;
	public float[] hopObjectZRotation;
	public float[] hopObjectWRotation;
	//Mother
	public int motherSectorIndex;
	/// <summary>
	/// When allocated, fixed at eight and four entries, independent of any count.
	/// </summary>
	public bool[] motherEyesDamaged;
	public bool[] motherRingsDamaged;

	/// <summary>
	/// Leaves every array null and every single field at its default, for code that fills the
	/// fields itself.
	/// </summary>
	public LevelSaveData(){
	}

	/// <summary>
	/// For each group, allocates zero-filled arrays of exactly the given count when that count is
	/// positive and leaves them null otherwise, so zero and negative counts both give null.
	/// Parameters are positional and ordered differently from the fields, so callers must keep
	/// their argument order exactly.
	/// </summary>
	public LevelSaveData(int droneCount,
	                     int npcsCount,
	                     int enemiesCount,
	                     int boxesCount,
	                     int conductorCount,
	                     int slideUpCount,
	                     int slideTripleCount,
	                     int forceFieldCount,
	                     int bridgeRaiseCount,
	                     int oscillatorCount,
	                     int touchCount,
	                     int invisibleCount,
	                     int gateCount,
	                     int weightCount,
	                     int emitterCount,
	                     int emitterRotCount,
	                     int emitterMoveCount,
	                     int emitterChargerCount,
	                     int portalCount,
	                     int accumulatorCount,
	                     int respawnCount,
	                     int droneRespawnCount,
	                     int enemyRespawnCount,
	                     int blockerCount,
	                     int socketCount,
	                     int programmerCount,
	                     int repairCount,
	                     int barrierCount,
	                     int elevatorCount,
	                     int narrativeCount,
	                     int performanceTriggerCount,
	                     int bubblesCount,
	                     int npcTriggerCount,
						 int hopterCount,
	                     bool mother){
		//Clark is always saved
		clarkXYZPositions = new float[3];
		clarkXYZWRotations = new float[4];
		//Check for drones
		if(droneCount > 0){
			dronesXPositions = new float[droneCount];
			dronesYPositions = new float[droneCount];
			dronesZPositions = new float[droneCount];
			dronesXRotations = new float[droneCount];
			dronesYRotations = new float[droneCount];
			dronesZRotations = new float[droneCount];
			dronesWRotations = new float[droneCount];
			droneModes = new int[droneCount];
			droneColors = new int[droneCount];
			targetDrone = new bool[droneCount];
			narratedDrone = new bool[droneCount];
		}
		//Check for npcs
		if(npcsCount > 0){
			npcsXPositions = new float[npcsCount];
			npcsYPositions = new float[npcsCount];
			npcsZPositions = new float[npcsCount];
			npcsBaseHeadingInt = new int[npcsCount];
			npcsTurretHeadingInt = new int[npcsCount];
			npcsModes = new int[npcsCount];
			npcsBehaviours = new int[npcsCount];
		}
		//Check for enemies
		if(enemiesCount > 0){
			enemiesXPositions = new float[enemiesCount];
			enemiesYPositions = new float[enemiesCount];
			enemiesZPositions = new float[enemiesCount];
			enemiesTurretHeadingInt = new int[enemiesCount];
			enemiesBaseHeadingInt = new int[enemiesCount];
			enemiesModeInt = new int[enemiesCount];
		}
		//Check for boxes
		if(boxesCount > 0){
			boxesXPositions = new float[boxesCount];
			boxesYPositions = new float[boxesCount];
			boxesZPositions = new float[boxesCount];
			boxesXRotations = new float[boxesCount];
			boxesYRotations = new float[boxesCount];
			boxesZRotations = new float[boxesCount];
			boxesWRotations = new float[boxesCount];
		}
		//Check for conductors
		if(conductorCount > 0){
			conductorsPowered = new bool[conductorCount];
		}
		//Check for accumulators
		if(accumulatorCount > 0){
			accumulatedOns = new int[accumulatorCount];
		}
		//Check for slideups
		if(slideUpCount > 0){
			slideUpOpen = new bool[slideUpCount];
		}
		//Check for slidetriples
		if(slideTripleCount > 0){
			slideTripleOpen = new bool[slideTripleCount];
		}
		//Check for forcefields
		if(forceFieldCount > 0){
			forceFieldsOpen = new bool[forceFieldCount];
		}
		//Check for bridgeraises
		if(bridgeRaiseCount > 0){
			bridgesRaiseClosed = new bool[bridgeRaiseCount];
			bridgeRaiseBlocked = new bool[bridgeRaiseCount];
		}
		//Check for oscillators
		if(oscillatorCount > 0){
			oscillatorsPowered = new bool[oscillatorCount];
			oscillatorContacting = new bool[oscillatorCount];
			oscillatorAngles = new int[oscillatorCount];
		}
		//Check for touch
		if(touchCount > 0){
			touchPowered = new bool[touchCount];
			touchConnecting = new bool[touchCount];
			objectOnTouch = new bool[touchCount];
		}
		//Check for invisibles
		if(invisibleCount > 0){
			invisibleActive = new bool[invisibleCount];
		}
		//Check for gates
		if(gateCount > 0){
			gatePowered = new bool[gateCount];
			gateConnecting = new bool[gateCount];
			objectOnGate = new bool[gateCount];
		}
		//Check for weights
		if(weightCount > 0){
			weightPowered = new bool[weightCount];
			objectOnWeight = new bool[weightCount];
		}
		//Check for emitters or portals
		if((emitterCount > 0) | (portalCount > 0)){
			// Sized as emitterCount plus two per portal, and allocated if either count is
			// positive; for example, 3 emitters and 2 portals give 7 entries, and 0 emitters with
			// 1 portal give 2.
			emittersPowered = new bool[emitterCount + (portalCount * 2)];
		}
		//Check for emitter rots
		if(emitterRotCount > 0){
			emittersRotPowered = new bool[emitterRotCount];
		}
		//Check for emitter moves
		if(emitterMoveCount > 0){
			emittersMovePowered = new bool[emitterMoveCount];
			emittersMoveDirection = new int[emitterMoveCount];
			emittersMoveAxisPos = new float[emitterMoveCount];
		}
		//Check for emitter chargers
		if(emitterChargerCount > 0){
			emittersChargerPowered = new bool[emitterChargerCount];
			emittersCharged = new bool[emitterChargerCount];
		}
		//Check for portals
		if(portalCount > 0){
			// A separate one-per-portal array, independent of the two portal slots counted into
			// emittersPowered.
			portalsPowered = new bool[portalCount];
		}
		//Check for respawns
		if(respawnCount > 0){
			// Point, drone and enemy respawn triggers each get an array sized by their own count.
			respawnPointsActive = new bool[respawnCount];
		}
		//Check for drone respawns
		if(droneRespawnCount > 0){
			respawnDroneActive = new bool[droneRespawnCount];
		}
		//Check for enemy respawns
		if(enemyRespawnCount > 0){
			respawnEnemyActive = new bool[enemyRespawnCount];
		}
		//Check for blockers
		if(blockerCount > 0){
			blockersPassed = new bool[blockerCount];
		}
		//Check for sockets
		if(socketCount > 0){
			socketsPowered = new bool[socketCount];
		}
		//Check for programmers
		if(programmerCount > 0){
			programmerPowered = new bool[programmerCount];
		}
		//Check for repairs
		if(repairCount > 0){
			repairsAOpen = new bool[repairCount];
			repairsBOpen = new bool[repairCount];
			repairsPowered = new bool[repairCount];
		}
		//Check for barriers
		if(barrierCount > 0){
			barriersOpen = new bool[barrierCount];
		}
		//Check for elevators
		if(elevatorCount > 0){
			elevatorsArrived = new bool[elevatorCount];
			elevatorsClosed = new bool[elevatorCount];
		}
		//Check for narratives
		if(narrativeCount > 0){
			narrativeActive = new bool[narrativeCount];
			narrativePlayedAlready = new bool[narrativeCount];
			narrativeCurrentEvent = new int[narrativeCount];
		}
		//Check for performance triggers
		if(performanceTriggerCount > 0){
			performanceZonesEntered = new bool[performanceTriggerCount];
			performanceZonesComplete = new bool[performanceTriggerCount];
			performanceTriggersActive = new bool[performanceTriggerCount];
		}
		//Check for bubbles
		if(bubblesCount > 0){
			bubblesActive = new bool[bubblesCount];
		}
		//Check for NPC triggers
		if(npcTriggerCount > 0){
			npcTriggersActive = new bool[npcTriggerCount];
		}
		//Check for hopters
		if(hopterCount > 0){
			// Sixteen hopter arrays allocated together: step, grapple flag, hopter pose and object
			// pose.
			hoptersStep = new int[hopterCount];
			hoptersGrapple = new bool[hopterCount];
			hoptersXPosition = new float[hopterCount];
			hoptersYPosition = new float[hopterCount];
			hoptersZPosition = new float[hopterCount];
			hoptersXRotation = new float[hopterCount];
			hoptersYRotation = new float[hopterCount];
			hoptersZRotation = new float[hopterCount];
			hoptersWRotation = new float[hopterCount];
			hopObjectXPosition = new float[hopterCount];
			hopObjectYPosition = new float[hopterCount];
			hopObjectZPosition = new float[hopterCount];
			hopObjectXRotation = new float[hopterCount];
			hopObjectYRotation = new float[hopterCount];
			hopObjectZRotation = new float[hopterCount];
			hopObjectWRotation = new float[hopterCount];
		}
		//Check for mother (all or nothing)
		if(mother){
			// Set to 0 here, but as a plain int it is also 0 when mother is false, so 0 alone does
			// not show that the mother exists.
			motherSectorIndex = 0;
			// motherEyesDamaged and motherRingsDamaged stay null unless mother is true.
			motherEyesDamaged = new bool[8];
			motherRingsDamaged = new bool[4];
		}
	}
}
