using UnityEngine;


/// <summary>
/// Switches its switchables on only when every accumulated switch is connected, lighting one fill
/// glow per connected switch.
/// </summary>
internal class SwitchCommandAccumulator : SwitchPattern
{
    public SwitchablePattern[] switchables;
    public SwitchPattern[] accumulatedSwitches;
    public Renderer[] fillGlows;
    public Renderer outPipeGlow;

    public int powerInputsOn;
    private int switchCount;

    private int storedPowerOns;

    internal override void Awake()
    {
        base.Awake();

        // fillGlows must be at least as long as accumulatedSwitches, since glows are indexed by
        // the connected count.
        switchCount = accumulatedSwitches.Length;

        if (!Common.savedFileLoad)
        {
            initialize(powerInputsOn);

            // we need to account for story relevant pressure plates
            updateRespawnSetup();
        }

    }

    private void initialize(int powerOns)
    {
        int count = 0;
        foreach (Renderer noz in fillGlows)
        {
            // Lights the first powerOns glows: with three glows and two powered inputs, the first
            // two light.
            if (count < powerOns)
                noz.enabled = true;
            else
                noz.enabled = false;

            count++;
        }

        // For example, three switches need three powered inputs to connect.
        if (powerOns >= switchCount)
        {
            switchableState = SwitchableStatus.On;
            setSwitchStatus(SwitchStatus.connected);

            outPipeGlow.enabled = true;
        }
        else
        {
            switchableState = SwitchableStatus.Off;
            setSwitchStatus(SwitchStatus.disconnected);

            outPipeGlow.enabled = false;
        }
    }

    public void respawn()
    {
        powerInputsOn = storedPowerOns;

        initialize(powerInputsOn);
    }

    public void updateRespawnSetup()
    {
        storedPowerOns = powerInputsOn;
    }


    public void translateToFileData(LevelSaveData levelData, int index)
    {
        levelData.accumulatedOns[index] = storedPowerOns;
    }

    public void restoreFromFileData(LevelSaveData levelData, int index)
    {
        storedPowerOns = levelData.accumulatedOns[index];
    }
    

    internal override void switchOn()
    {
        // first clean up, so the if statement does not write to a 2 ball thing
        foreach (Renderer noz in fillGlows)
            noz.enabled = false;

        // possible that number of orbs are more than lit orbs on start script call
        int count = 0;
        // Recounted from the switch states on every call, so repeated switchOn calls never count
        // an input twice.
        foreach (SwitchPattern switchp in accumulatedSwitches)
        {
            // check on conductors that may be turned off
            if (switchp.getSwitchStatus() != SwitchStatus.disconnected)
            {
                fillGlows[count].enabled = true;
                count++;
            }
        }

        if (count >= switchCount)
        {
            switchableState = SwitchableStatus.On;
            setSwitchStatus(SwitchStatus.connected);

            // activate everything
            foreach (SwitchablePattern switchable in switchables)
            {
                switchable.switchOn();
            }

            outPipeGlow.enabled = true;
        }

        // powerInputsOn follows the live count; only updateRespawnSetup stores it for respawn.
        powerInputsOn = count;
    }

    internal override void switchOff()
    {
        foreach (Renderer noz in fillGlows)
            noz.enabled = false;

        // possible that number of orbs are more than lit orbs on off script call
        int count = 0;

        foreach (SwitchPattern switchp in accumulatedSwitches)
        {
            if (switchp.getSwitchStatus() != SwitchStatus.disconnected)
            {
                fillGlows[count].enabled = true;
                count++;
            }
        }

        // make the count exact to turn off. If not, glitch if one switch is always supposed to be off
        if (count == switchCount - 1)
        {
            switchableState = SwitchableStatus.Off;
            setSwitchStatus(SwitchStatus.disconnected);

            // deactivate everything
            foreach (SwitchablePattern switchable in switchables)
            {
                switchable.switchOff();
            }

            outPipeGlow.enabled = false;
        }

        powerInputsOn = count;
    }

}
