/*
 * Holds one enemy's respawn state (mode, position and base and turret headings) and converts it to
 * and from the parallel arrays of LevelSaveData at a given index. The enemy's components write
 * into it in saveCurrentState and read it back in restoreSavedState; this class only moves values
 * between those fields and the file arrays. Modes are stored as 0 to 7 and headings as 1 to 4,
 * with 0 for any heading outside the four grid directions.
 */
using UnityEngine;

public class EnemySaveData : MonoBehaviour
{

    public bool debugRespawn;
    internal EnemyPatternHeart heartControl;

    /// <summary>
    /// Starts as the heart's firstRespawnMode from setUp until a save or a file load replaces it.
    /// </summary>
    internal EnemyMode respawnMode;
    internal Vector3 figureRespawnPosition;
    internal GridDirection baseRespwanHeading;
    internal GridDirection turretRespawnHeading;


    public void setUp (EnemyPatternHeart heartControl)
    {
        this.heartControl = heartControl;
        respawnMode = heartControl.firstRespawnMode;
    }

    internal void translateToFileData(LevelSaveData levelData, int index)
    {
        // Every LevelSaveData array must hold at least index + 1 entries; all of them are
        // addressed at the same index.
        levelData.enemiesXPositions[index] = figureRespawnPosition.x;
        levelData.enemiesYPositions[index] = figureRespawnPosition.y;
        levelData.enemiesZPositions[index] = figureRespawnPosition.z;

        int currentModeStats = 0;
        // Mode codes: Idle 0, Kill 1, Search 2, Patrol 3, Guard 4, Randomly 5, Narrated 6, Below
        // 7; any other mode, such as Off, is written as 0 and so comes back as Idle.
        switch (respawnMode)
        {
            case EnemyMode.Idle:
                currentModeStats = 0;
                break;
            case EnemyMode.Kill:
                currentModeStats = 1;
                break;
            case EnemyMode.Search:
                currentModeStats = 2;
                break;
            case EnemyMode.Patrol:
                currentModeStats = 3;
                break;
            case EnemyMode.Guard:
                currentModeStats = 4;
                break;
            case EnemyMode.Randomly:
                currentModeStats = 5;
                break;
            case EnemyMode.Narrated:
                currentModeStats = 6;
                break;
            case EnemyMode.Below:
                currentModeStats = 7;
                break;
            default:
                currentModeStats = 0;
                break;
        }

		int currentBaseHeadingStats = 0;
		// A heading other than the four grid directions leaves the code at 0.
		switch (baseRespwanHeading)
		{
            case GridDirection.ZPositiv:
                currentBaseHeadingStats = 1;
				break;
            case GridDirection.XPositiv:
                currentBaseHeadingStats = 2;
				break;
            case GridDirection.ZNegativ:
                currentBaseHeadingStats = 3;
				break;
            case GridDirection.XNegativ:
                currentBaseHeadingStats = 4;
				break;
		}
		
		int currentTurretHeadingStats = 0;
		switch (turretRespawnHeading)
		{
            case GridDirection.ZPositiv:
                currentTurretHeadingStats = 1;
				break;
            case GridDirection.XPositiv:
                currentTurretHeadingStats = 2;
				break;
            case GridDirection.ZNegativ:
                currentTurretHeadingStats = 3;
				break;
            case GridDirection.XNegativ:
                currentTurretHeadingStats = 4;
				break;
		}

        levelData.enemiesModeInt[index] = currentModeStats;
        levelData.enemiesBaseHeadingInt[index] = currentBaseHeadingStats;
        levelData.enemiesTurretHeadingInt[index] = currentTurretHeadingStats;
    }

    internal void restoreFromFileData(LevelSaveData levelData, int index)
    {
        figureRespawnPosition = new Vector3(levelData.enemiesXPositions[index], levelData.enemiesYPositions[index], levelData.enemiesZPositions[index]);

        // Codes outside 0 to 7 fall back to Idle, the same as 0.
        switch (levelData.enemiesModeInt[index])
        {
            case 0:
                respawnMode = EnemyMode.Idle;
                break;
            case 1:
                respawnMode = EnemyMode.Kill;
                break;
            case 2:
                respawnMode = EnemyMode.Search;
                break;
            case 3:
                respawnMode = EnemyMode.Patrol;
                break;
            case 4:
                respawnMode = EnemyMode.Guard;
                break;
            case 5:
                respawnMode = EnemyMode.Randomly;
                break;
            case 6:
                respawnMode = EnemyMode.Narrated;
                break;
            case 7:
                respawnMode = EnemyMode.Below;
                break;
            default:
                respawnMode = EnemyMode.Idle;
                break;
        }

        // Codes outside 1 to 4, including the 0 written for other headings, leave
        // baseRespwanHeading as it was, e.g. a saved 0 keeps the value held before the load.
        switch(levelData.enemiesBaseHeadingInt[index])
        {
            case 1:
                this.baseRespwanHeading = GridDirection.ZPositiv;
                break;
            case 2:
                this.baseRespwanHeading = GridDirection.XPositiv;
                break;
            case 3:
                this.baseRespwanHeading = GridDirection.ZNegativ;
                break;
            case 4:
                this.baseRespwanHeading = GridDirection.XNegativ;
                break;
            }


    // Same mapping and fallback for the turret heading.
    switch(levelData.enemiesTurretHeadingInt[index])
        {
            case 1:
                this.turretRespawnHeading = GridDirection.ZPositiv;
                break;
            case 2:
                this.turretRespawnHeading = GridDirection.XPositiv;
                break;
            case 3:
                this.turretRespawnHeading = GridDirection.ZNegativ;
                break;
            case 4:
                this.turretRespawnHeading = GridDirection.XNegativ;
                break;
            }
    }

}
