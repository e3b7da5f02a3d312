/*
 * Holds one crane's respawn state (position, base and turret headings, mode and narrative
 * behaviour) and converts it to and from the parallel arrays of a LevelSaveData at one index.
 * translateToFileData turns each enum into an integer code, and restoreFromFileData maps the same
 * codes back, so the two sets of tables must change together. A value that matches no table entry
 * is skipped: saving writes 0 for such a heading and leaves a mode or behaviour slot unwritten,
 * while restoring leaves the field unchanged.
 */
using UnityEngine;

/// <summary>
/// This script is used to save state data on the crane.
/// </summary>
public class NPCCraneSaveData 
{
	/// <summary>
	/// Mode codes stored in npcsModes; restoreFromFileData switches on the same constants, so
	/// changing a number makes earlier files restore to a different mode.
	/// </summary>
	private const int M_IDLE = 0;
	private const int M_RANDOM = 1;
	private const int M_NARRATED = 2;
	private const int M_OFF = 3;
	
	/// <summary>
	/// Behaviour codes for npcsBehaviours; only these six behaviours round-trip, so a behaviour
	/// such as PauseLong or GestureOne is not written at all.
	/// </summary>
	private const int B_NONE = 0;
	private const int B_DANCE = 1;
	private const int B_TALK = 2;
	private const int B_SHAKE = 3;
	private const int B_START_IDLE = 4;
	private const int B_DEACTIVATE = 5;
	
	// crane
	internal Vector3 			craneRespawnPosition;

	// directions
	internal GridDirection 		baseRespawnDirection;
	/// <summary>
	/// Filled by the turret control's setUp and saveCurrentState and read back by its
	/// restoreSavedState.
	/// </summary>
	internal GridDirection		turretRespawnDirection;

	// save data management
	internal NPCMode 			respawnNPCMode;
	internal NPCNarrativeBehaviour    	respawnBehaviour;
	
	
	
	
	/// Some save data translation scripts to store everything in the fileloader.
	
	// stores data for later saving to file
	internal void translateToFileData( LevelSaveData levelData, int index ) {
		
		// positions of crane
		levelData.npcsXPositions[index] = craneRespawnPosition.x;
		levelData.npcsYPositions[index] = craneRespawnPosition.y;
		levelData.npcsZPositions[index] = craneRespawnPosition.z;
		
		// directions of crane
		int respawnDirectionIntBase = 0;
		// Headings are coded ZPositiv=1, XPositiv=2, ZNegativ=3, XNegativ=4; any other heading,
		// None included, keeps the default 0.
		switch ( baseRespawnDirection ) {
			case GridDirection.ZPositiv :
				respawnDirectionIntBase = 1;
				break;
			case GridDirection.XPositiv :
				respawnDirectionIntBase = 2;
				break;			
			case GridDirection.ZNegativ :
				respawnDirectionIntBase = 3;
				break;
			case GridDirection.XNegativ :
				respawnDirectionIntBase = 4;
				break;
		}
		levelData.npcsBaseHeadingInt[index] = respawnDirectionIntBase;
		
		
		int respawnDirectionIntTurret = 0;
		// Uses the same 1–4 table as the base heading, so both are decoded with one mapping.
		switch ( turretRespawnDirection ) {
			case GridDirection.ZPositiv :
				respawnDirectionIntTurret = 1;
				break;
			case GridDirection.XPositiv :
				respawnDirectionIntTurret = 2;
				break;			
			case GridDirection.ZNegativ :
				respawnDirectionIntTurret = 3;
				break;
			case GridDirection.XNegativ :
				respawnDirectionIntTurret = 4;
				break;
		}
		levelData.npcsTurretHeadingInt[index] = respawnDirectionIntTurret;
		
		// behaviours of crane
		switch ( respawnNPCMode ) {
			case NPCMode.Idle:
				levelData.npcsModes[index] = M_IDLE;
				break;
			case NPCMode.Randomized:
				levelData.npcsModes[index] = M_RANDOM;
				break;
			case NPCMode.Narrated:
				levelData.npcsModes[index] = M_NARRATED;
				break;
			case NPCMode.Off:
				levelData.npcsModes[index] = M_OFF;
				break;			
		}

		// A behaviour missing from this switch leaves npcsBehaviours[index] with whatever value
		// the array already held.
		switch ( respawnBehaviour ) {
			case NPCNarrativeBehaviour.None:
				levelData.npcsBehaviours[index] = B_NONE;
				break;
			case NPCNarrativeBehaviour.Dance:
				levelData.npcsBehaviours[index] = B_DANCE;
				break;
			case NPCNarrativeBehaviour.Talk:
				levelData.npcsBehaviours[index] = B_TALK;
				break;
			case NPCNarrativeBehaviour.Shake:
				levelData.npcsBehaviours[index] = B_SHAKE;
				break;			
			case NPCNarrativeBehaviour.StartIdle:
				levelData.npcsBehaviours[index] = B_START_IDLE;
				break;
			case NPCNarrativeBehaviour.Deactivate:
				levelData.npcsBehaviours[index] = B_DEACTIVATE;
				break;			
		}
	}
	
	
	// is called when a level needs data restored from save file
	internal void restoreFromFileData( LevelSaveData levelData, int index ) {
		
		// first position
		craneRespawnPosition = new Vector3( 	levelData.npcsXPositions[index],
											 	levelData.npcsYPositions[index],
											 	levelData.npcsZPositions[index] );
		
		// then directions
		switch ( levelData.npcsBaseHeadingInt[index] ) {
			// Example: a stored 3 gives ZNegativ; 0 or any value outside 1–4 matches no case and
			// keeps the previous baseRespawnDirection.
			case 1:
				baseRespawnDirection = GridDirection.ZPositiv;
				break;
			case 2:
				baseRespawnDirection = GridDirection.XPositiv;
				break;			
			case 3:
				baseRespawnDirection = GridDirection.ZNegativ;
				break;
			case 4:
				baseRespawnDirection = GridDirection.XNegativ;
				break;		
		}
		
		// Decoded like the base heading, so a 0 written for None keeps the current
		// turretRespawnDirection.
		switch ( levelData.npcsTurretHeadingInt[index] ) {
			case 1:
				turretRespawnDirection = GridDirection.ZPositiv;
				break;
			case 2:
				turretRespawnDirection = GridDirection.XPositiv;
				break;			
			case 3:
				turretRespawnDirection = GridDirection.ZNegativ;
				break;
			case 4:
				turretRespawnDirection = GridDirection.XNegativ;
				break;	
		}
		
		// then behaviours
		switch ( levelData.npcsModes[index] ) {
			case M_IDLE:
				respawnNPCMode = NPCMode.Idle;
				break;
			case M_RANDOM:
				respawnNPCMode = NPCMode.Randomized;
				break;
			case M_NARRATED:
				respawnNPCMode = NPCMode.Narrated;
				break;
			case M_OFF:
				respawnNPCMode = NPCMode.Off;
				break;			
		}

		// An unknown code leaves respawnBehaviour unchanged rather than resetting it to None.
		switch ( levelData.npcsBehaviours[index] ) {
			case B_NONE:
				respawnBehaviour = NPCNarrativeBehaviour.None;
				break;
			case B_DANCE:
				respawnBehaviour = NPCNarrativeBehaviour.Dance;
				break;
			case B_TALK:
				respawnBehaviour = NPCNarrativeBehaviour.Talk;
				break;
			case B_SHAKE:
				respawnBehaviour = NPCNarrativeBehaviour.Shake;
				break;			
			case B_START_IDLE:
				respawnBehaviour = NPCNarrativeBehaviour.StartIdle;
				break;
			case B_DEACTIVATE:
				respawnBehaviour = NPCNarrativeBehaviour.Deactivate;
				break;			
		}
	}
	
}
