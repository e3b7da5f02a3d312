/*
 * Implementers respawn, refresh their respawn setup, and copy state to and from LevelSaveData at
 * an index.
 */
using UnityEngine;

public interface SwitchRespawnInterface
{
    void respawn();
    void updateRespawnSetup();
    
    void translateToFileData(LevelSaveData levelData, int index);
    void restoreFromFileData(LevelSaveData levelData, int index);
}
