/*
 * A switch that forwards switchOn and switchOff to its switchables while tracking its own powered
 * state in switchableState and switch status. storeIsPowered is the respawn checkpoint:
 * updateRespawnSetup captures it, respawn restores and reapplies it, and the file-data methods
 * copy it to and from LevelSaveData by index. BlockConducting stops forwarding but still lets the
 * conductor's own state change.
 */
using UnityEngine;


internal class SwitchCommandConductor : SwitchPattern, SwitchRespawnInterface
{
    public SwitchablePattern[] switchables;

    private bool storeIsPowered;

    private bool blockConduct;

    internal bool isReceiverConductor = false;

    internal override void Awake()
    {
        base.Awake();

        // A receiver's conductor initializes even when loading a save; SwitchBeamReceiver sets
        // isReceiverConductor in its own Awake, which counts here only if that runs first.
        if ((!Common.savedFileLoad) || (isReceiverConductor))
        {
            initialize(isPowered);

            // satisfy story moments, that for example uses the receiver if it lit from the start
            updateRespawnSetup();
        }
    }

    internal void initialize(bool powered)
    {
        if (powered)
        {
            switchableState = SwitchableStatus.On;
            setSwitchStatus(SwitchStatus.connected);
        }
        else
        {
            switchableState = SwitchableStatus.Off;
            setSwitchStatus(SwitchStatus.disconnected);
        }
    }

    public void respawn()
    {
        isPowered = storeIsPowered;

        initialize(isPowered);
    }

    public void updateRespawnSetup()
    {
        storeIsPowered = isPowered;
    }

    public void translateToFileData(LevelSaveData levelData, int index)
    {
        levelData.conductorsPowered[index] = storeIsPowered;
    }

    public void restoreFromFileData(LevelSaveData levelData, int index)
    {
        storeIsPowered = levelData.conductorsPowered[index];
    }


    public void BlockConducting(bool block)
    {
        blockConduct = block;
    }

    public void adjustPoweredConsequence(bool powered)
    {
        // Replaces the checkpoint and applies it right away, so later respawns keep the new value.
        storeIsPowered = powered;
        respawn();
    }

    internal override void switchOn()
    {
        setPowered(true);

        switchableState = SwitchableStatus.On;
        setSwitchStatus(SwitchStatus.connected);

        if (!blockConduct)
        {
            foreach (SwitchablePattern switchable in switchables)
            {
                switchable.switchOn();
            }
        }
    }

    internal override void switchOff()
    {
        // Switching off while unpowered does nothing, so switchables get no repeated switchOff;
        // switchOn has no such guard.
        if (isPowered)
        {
            setPowered(false);

            switchableState = SwitchableStatus.Off;
            setSwitchStatus(SwitchStatus.disconnected);

            if (!blockConduct)
            {
                foreach (SwitchablePattern switchable in switchables)
                {
                    switchable.switchOff();
                }
            }
        }
    }

}
