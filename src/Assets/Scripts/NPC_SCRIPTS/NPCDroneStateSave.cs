/*
 * Holds a drone's inspector-set starting setup and its current respawn snapshot, and converts that
 * snapshot to and from LevelSaveData. The brain seeds the initial and respawn fields in its setUp
 * and updates the respawn fields in repositionRespawnPoint. translateToFileData writes them into
 * the parallel arrays at one index, and restoreFromFileData reads them back. Modes and colours
 * pass through private integer codes, so saved values don't follow enum order.
 */
using UnityEngine;

public class NPCDroneStateSave : MonoBehaviour
{
	/// <summary>
	/// Mode codes written to droneModes. Both methods must map them the same way, or a load
	/// restores the wrong mode.
	/// </summary>
	private const int M_BROKEN = 0;
	private const int M_DOCKED = 1;
	private const int M_FREE = 2;
	private const int M_PAUSE = 3;
	private const int M_PROGRAM = 4;
	private const int M_REPAIR = 5;
	
	private const int COL_A = 0;
	private const int COL_B = 1;
	private const int COL_C = 2;
	private const int COL_D = 4;
	private const int COL_NONE = 5;
	
	internal PatternDroneControlBrain brainControl;
	
	public DroneMode initialDroneMode = DroneMode.Free;
	public DroneColor initialProgramColor;
	public bool isMissionTarget;
	public bool isVulnerable = true;
	public bool isCollateral;
	public bool usesSecondaryRespawn;
	public DroneMode secondaryDroneMode = DroneMode.Free;
	public DroneColor secondaryProgramColor;
	public bool isStartingNarrated;
	
	/// <summary>
	/// Set from the base transform in the brain's setUp.
	/// </summary>
	internal Vector3 initialPosition;
	internal Quaternion initialRotation;
	
	internal DroneMode respawnDroneMode;
	internal DroneColor respawnProgramColor;
	/// <summary>
	/// Respawn snapshot: it starts equal to the initial values and is what translateToFileData
	/// saves.
	/// </summary>
	internal Vector3 respawnPosition;
	internal Quaternion respawnRotation;
	
	public void setUp(NPCDroneControlHeart heartControl)
	{
		brainControl = heartControl.brainControl;
	}
	
	/// <summary>
	/// index must be valid in every array of levelData; one index names one drone across all of
	/// them.
	/// </summary>
	internal void translateToFileData(LevelSaveData levelData, int index)
	{
		float x = respawnPosition.x;
		float y = respawnPosition.y;
		float z = respawnPosition.z;
		// The rotation is stored as raw quaternion components, so the restore rebuilds it exactly.
		float rX = respawnRotation.x;
		float rY = respawnRotation.y;
		float rZ = respawnRotation.z;
		float rW = respawnRotation.w;
		
		levelData.dronesXPositions[index] = x;
		levelData.dronesYPositions[index] = y;
		levelData.dronesZPositions[index] = z;
		levelData.dronesXRotations[index] = rX;
		levelData.dronesYRotations[index] = rY;
		levelData.dronesZRotations[index] = rZ;
		levelData.dronesWRotations[index] = rW;
		
		// A mode with no case here leaves the array slot as it was.
		switch(respawnDroneMode)
		{
			case DroneMode.Broken :
				levelData.droneModes[index] = M_BROKEN;
				break;
				
			case DroneMode.Docked :
				levelData.droneModes[index] = M_DOCKED;
				break;
				
			case DroneMode.Free :
				levelData.droneModes[index] = M_FREE;
				break;
				
			case DroneMode.Pause :
				levelData.droneModes[index] = M_PAUSE;
				break;
				
			case DroneMode.Program :
				levelData.droneModes[index] = M_PROGRAM;
				break;
				
			case DroneMode.Repairing :
				levelData.droneModes[index] = M_REPAIR;
				break;
		}
		
		// Likewise, a colour with no case leaves droneColors unchanged.
		switch(respawnProgramColor)
		{
			case DroneColor.GuideColorA :
				levelData.droneColors[index] = COL_A;
				break;
				
			case DroneColor.GuideColorB :
				levelData.droneColors[index] = COL_B;
				break;
				
			case DroneColor.GuideColorC :
				levelData.droneColors[index] = COL_C;
				break;

			case DroneColor.None :
				levelData.droneColors[index] = COL_NONE;
				break;
		}
		
		levelData.targetDrone[index] = isMissionTarget;
		levelData.narratedDrone[index] = isStartingNarrated;
	}
	
	internal void restoreFromFileData(LevelSaveData levelData, int index)
	{
		respawnPosition = new Vector3(levelData.dronesXPositions[index],
		                              levelData.dronesYPositions[index],
		                              levelData.dronesZPositions[index]);
		
		respawnRotation = new Quaternion(levelData.dronesXRotations[index],
		                                 levelData.dronesYRotations[index],
		                                 levelData.dronesZRotations[index],
		                                 levelData.dronesWRotations[index]);
		
		// An unknown code keeps the current respawnDroneMode.
		switch(levelData.droneModes[index])
		{
			case M_BROKEN :
				respawnDroneMode = DroneMode.Broken;
				break;
				
			case M_DOCKED :
				respawnDroneMode = DroneMode.Docked;
				break;
				
			case M_FREE:
				respawnDroneMode = DroneMode.Free;
				break;
				
			case M_PAUSE:
				respawnDroneMode = DroneMode.Pause;
				break;
				
			case M_PROGRAM :
				respawnDroneMode = DroneMode.Program;
				break;
				
			case M_REPAIR:
				respawnDroneMode = DroneMode.Repairing;
				break;
		}
		
		switch(levelData.droneColors[index])
		{
			case COL_A :
				respawnProgramColor = DroneColor.GuideColorA;
				break;
				
			case COL_B :
				respawnProgramColor = DroneColor.GuideColorB;
				break;
				
			case COL_C :
				respawnProgramColor = DroneColor.GuideColorC;
				break;
			
			case COL_NONE :
				respawnProgramColor = DroneColor.None;
				break;
		}
		
		// These overwrite the inspector flags. isMissionTarget decides whether the brain respawns
		// from this snapshot or from its initial or secondary setup.
		isMissionTarget = levelData.targetDrone[index];
		isStartingNarrated = levelData.narratedDrone[index];
	}
}
