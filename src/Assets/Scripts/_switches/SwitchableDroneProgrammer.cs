/*
 * Runs a trigger station that reprograms drones passing through it. When powered with its arm
 * unfolded, it sets a drone's colour and guided direction. When not, it only keeps drones already
 * programmed to its initial colour heading in its initial direction. Awake picks the glow and ray
 * renderers for the set colours and turns the relative directions into grid directions from the
 * object's yaw. Power changes run the arm clip forward or backward, and finishArmUnfold marks the
 * arm ready and programs any drone already waiting. Trigger enter and exit connect and release the
 * drone's brain, and storedIsPowered carries the power state through respawn and save data.
 */
using UnityEngine;
using System.Collections;

public class SwitchableDroneProgrammer : SwitchablePattern, SwitchRespawnInterface
{
    public enum TriggerDirection
    {
        straight,
        right,
        left,
        end
    }
    /// <summary>
    /// Speed for arm moves caused by power changes; animFastSpeed plays the same clip fast enough
    /// to reach its end almost at once, used to set the arm on initialize.
    /// </summary>
    const float armAnimSpeed = 1f;
    const float animFastSpeed = 1000f;
    public TriggerDirection initialDirection;
    /// <summary>
    /// A drone in Program mode with this colour is steered in the initial direction while the
    /// station cannot program.
    /// </summary>
    public DroneColor initialColor = DroneColor.GuideColorA;
    public DroneColor changedColor = DroneColor.GuideColorB;
    public TriggerDirection changedDirection = TriggerDirection.right;
    public Renderer[] guideGlows;
    public Renderer[] headGlows;
    public Renderer[] programmerRays;
    /// <summary>
    /// Picked in Awake by changedColor; the ray is lit while a drone is being programmed.
    /// </summary>
    Renderer headGlow;
    Renderer programmerRay;
    GridDirection initialWorldDirection;
    GridDirection changedWorldDirection;
    NPCDroneControlAnchor droneAnchorControl;
    PatternDroneControlBrain droneBrainControl;

    /// <summary>
    /// Set when a drone enters before the arm is ready, so finishArmUnfold programs it once the arm
    /// is out.
    /// </summary>
    bool checkStay;
    /// <summary>
    /// True only once the unfold clip has finished, or straight away when initialize sets the arm
    /// unfolded.
    /// </summary>
    bool armReady;
    public bool isSplitter;
    public Animation animationArm;
    public AudioSource audioArm;
    bool storedIsPowered;

    internal void Awake()
    {
        // GuideColorA, B and C map to slots 0, 1 and 2 of headGlows and programmerRays.
        switch (changedColor)
        {
            case DroneColor.GuideColorA:
                programmerRay = programmerRays[0] as Renderer;
                headGlow = headGlows[0] as Renderer;
                break;
            case DroneColor.GuideColorB:
                programmerRay = programmerRays[1] as Renderer;
                headGlow = headGlows[1] as Renderer;
                break;
            case DroneColor.GuideColorC:
                programmerRay = programmerRays[2] as Renderer;
                headGlow = headGlows[2] as Renderer;
                break;
        }
        headGlow.enabled = true;
        // guideGlows slots 0 to 2 show the initial colour and, for a splitter, slots 3 to 5 the
        // changed colour, each in A, B, C order.
        if (guideGlows[0] != null)
        {
            switch (initialColor)
            {
                case DroneColor.GuideColorA:
                    guideGlows[0].enabled = true;
                    break;
                case DroneColor.GuideColorB:
                    guideGlows[1].enabled = true;
                    break;
                case DroneColor.GuideColorC:
                    guideGlows[2].enabled = true;
                    break;
            }
        }
        if (isSplitter && guideGlows[3] != null)
        {
            switch (changedColor)
            {
                case DroneColor.GuideColorA:
                    guideGlows[3].enabled = true;
                    break;
                case DroneColor.GuideColorB:
                    guideGlows[4].enabled = true;
                    break;
                case DroneColor.GuideColorC:
                    guideGlows[5].enabled = true;
                    break;
            }
        }
        animationArm.wrapMode = WrapMode.Once;
        GridDirection direction;
        // The yaw falls into four 90-degree sectors centred on the axes: 90 gives XPositiv, 180
        // ZNegativ, 270 XNegativ, and anything above 315 or up to 45 gives ZPositiv.
        float y = transform.eulerAngles.y;
        if (y < 0)
        {
            y += 360;
        }
        else if (y > 360)
        {
            y -= 360;
        }
        if (y > 45 && y <= 135)
        {
            direction = GridDirection.XPositiv;
        }
        else if (y > 135 && y <= 225)
        {
            direction = GridDirection.ZNegativ;
        }
        else if (y > 225 && y <= 315)
        {
            direction = GridDirection.XNegativ;
        }
        else
        {
            direction = GridDirection.ZPositiv;
        }
        switch (initialDirection)
        {
            case TriggerDirection.end:
                initialWorldDirection = GridDirection.None;
                break;
            case TriggerDirection.straight:
                initialWorldDirection = direction;
                break;
            // Right steps through ZPositiv, XPositiv, ZNegativ, XNegativ and left goes the other
            // way; with a yaw of 90 the facing is XPositiv, so right becomes ZNegativ and left
            // ZPositiv.
            case TriggerDirection.right:
                switch (direction)
                {
                    case GridDirection.ZPositiv:
                        initialWorldDirection = GridDirection.XPositiv;
                        break;
                    case GridDirection.XPositiv:
                        initialWorldDirection = GridDirection.ZNegativ;
                        break;
                    case GridDirection.ZNegativ:
                        initialWorldDirection = GridDirection.XNegativ;
                        break;
                    case GridDirection.XNegativ:
                        initialWorldDirection = GridDirection.ZPositiv;
                        break;
                }
                break;
            case TriggerDirection.left:
                switch (direction)
                {
                    case GridDirection.ZPositiv:
                        initialWorldDirection = GridDirection.XNegativ;
                        break;
                    case GridDirection.XPositiv:
                        initialWorldDirection = GridDirection.ZPositiv;
                        break;
                    case GridDirection.ZNegativ:
                        initialWorldDirection = GridDirection.XPositiv;
                        break;
                    case GridDirection.XNegativ:
                        initialWorldDirection = GridDirection.ZNegativ;
                        break;
                }
                break;
        }
        // Same mapping for the direction given to drones this station programs.
        switch (changedDirection)
        {
            case TriggerDirection.end:
                changedWorldDirection = GridDirection.None;
                break;
            case TriggerDirection.straight:
                changedWorldDirection = direction;
                break;
            case TriggerDirection.right:
                switch (direction)
                {
                    case GridDirection.ZPositiv:
                        changedWorldDirection = GridDirection.XPositiv;
                        break;
                    case GridDirection.XPositiv:
                        changedWorldDirection = GridDirection.ZNegativ;
                        break;
                    case GridDirection.ZNegativ:
                        changedWorldDirection = GridDirection.XNegativ;
                        break;
                    case GridDirection.XNegativ:
                        changedWorldDirection = GridDirection.ZPositiv;
                        break;
                }
                break;
            case TriggerDirection.left:
                switch (direction)
                {
                    case GridDirection.ZPositiv:
                        changedWorldDirection = GridDirection.XNegativ;
                        break;
                    case GridDirection.XPositiv:
                        changedWorldDirection = GridDirection.ZPositiv;
                        break;
                    case GridDirection.ZNegativ:
                        changedWorldDirection = GridDirection.XPositiv;
                        break;
                    case GridDirection.XNegativ:
                        changedWorldDirection = GridDirection.ZNegativ;
                        break;
                }
                break;
        }
        // isPowered comes from the base class; the snapshot is taken right after initialize so a
        // respawn returns to this same start.
        if (!Common.savedFileLoad)
        {
            initialize(isPowered, false);
            updateRespawnSetup();
        }
    }

    /// <summary>
    /// Sets the arm straight to fully unfolded or folded by playing the clip at plus or minus
    /// animFastSpeed, and sets the switch state to match; no sound plays and no coroutine starts.
    /// </summary>
    private void initialize(bool powered, bool isRestart)
    {
        if (powered)
        {
            switchableState = SwitchableStatus.On;
            animationArm["unfoldArm"].speed = animFastSpeed;
            animationArm.Play("unfoldArm");
            armReady = true;
        }
        else
        {
            switchableState = SwitchableStatus.Off;
            animationArm["unfoldArm"].speed = -animFastSpeed;
            animationArm.Play("unfoldArm");
            armReady = false; 
        }
    }   

    public void respawn()
    {
        // Stopping coroutines first keeps a pending finishArmUnfold from marking the arm ready
        // after the reset.
        StopAllCoroutines();
        animationArm.Stop();
        isPowered = storedIsPowered;
        initialize(isPowered, true);
    }

    public void updateRespawnSetup()
    {
        storedIsPowered = isPowered;
    }

    public void translateToFileData(LevelSaveData levelData, int index)
    {
        levelData.programmerPowered[index] = storedIsPowered;
    }

    public void restoreFromFileData(LevelSaveData levelData, int index)
    {
        storedIsPowered = levelData.programmerPowered[index];
    }

    /// <summary>
    /// With the collider off, no enter or exit messages arrive, so drones are neither connected nor
    /// released.
    /// </summary>
    public void activateTrigger(bool triggerActive)
    {
        collider.enabled = triggerActive;
    }    

    /// <summary>
    /// Checks once per frame until the arm clip stops; StopAllCoroutines in setPowered or respawn
    /// cancels it before armReady is set.
    /// </summary>
    internal IEnumerator finishArmUnfold()
    {
        while (animationArm.isPlaying)
        {
            yield return null;
        }
        armReady = true;
        if (checkStay)
        {
            programDrone();
        }
    }
    protected override void setPowered(bool powered)
    {
        isPowered = powered;
        if (!powered)
        {
            animationArm["unfoldArm"].speed = -armAnimSpeed;
            // A clip played backwards from time 0 would end at once, so an arm resting at the
            // start of the clip is moved to its end before reversing; an arm caught mid-unfold
            // folds back from where it is.
            if (animationArm["unfoldArm"].time == 0f)
            {
                animationArm["unfoldArm"].time = animationArm["unfoldArm"].length;
            }
            animationArm.Play("unfoldArm");
            // The arm sound is not restarted if it is still running from the last change.
            if (!audioArm.isPlaying)
            {
                audioArm.Play();
            }
            // The arm becomes unready at once and a pending unfold is cancelled, so a drone
            // arriving during folding is not programmed.
            armReady = false;
            StopAllCoroutines();
            programmerRay.enabled = false;
        }
        else
        {
            animationArm["unfoldArm"].speed = armAnimSpeed;
            animationArm.Play("unfoldArm");
            if (!audioArm.isPlaying)
            {
                audioArm.Play();
            }
            // armReady stays false until finishArmUnfold sees the clip end.
            StartCoroutine(finishArmUnfold());
        }
    }

    private void programDrone()
    {
        checkStay = false;
        // A drone whose direction is already set, or an inactive one, is left alone; checkStay is
        // cleared either way so finishArmUnfold does not try it again.
        if (!droneBrainControl.initializedDirection && droneBrainControl.droneMode != DroneMode.inactive)
        {
            droneBrainControl.setDroneMode(DroneMode.Program);
            droneBrainControl.setDroneColor(changedColor);
            droneBrainControl.setGuided(true, changedWorldDirection);
            programmerRay.enabled = true;
        }
    }

    /// <summary>
    /// Drops the connected drone without telling its brain, unlike OnTriggerExit.
    /// </summary>
    internal void resetTrigger()
    {
        checkStay = false;
        droneBrainControl = null;
        droneAnchorControl = null;
        programmerRay.enabled = false;
    }

    internal void OnTriggerEnter(Collider enteringCollider)
    {
        GameObject enterGO = enteringCollider.gameObject;
        // Only objects on layer 19 that carry an NPCDroneControlAnchor are handled; the brain is
        // told which programmer it is connected to.
        if (enterGO.layer == 19)
        {
            droneAnchorControl = enterGO.GetComponent<NPCDroneControlAnchor>();
            if (droneAnchorControl != null)
            {
                droneBrainControl = droneAnchorControl.getDroneBrainControl();
                droneBrainControl.setConnectedProgrammer(this);
                if (isPowered && armReady)
                {
                    programDrone();
                }
                else
                {
                    // Not powered or arm not ready: the drone is remembered for finishArmUnfold,
                    // and one already programmed to the initial colour is steered in the initial
                    // direction.
                    checkStay = true;
                    if (droneBrainControl.droneMode == DroneMode.Program && droneBrainControl.droneColor == initialColor)
                    {
                        droneBrainControl.setGuided(true, initialWorldDirection);
                    }
                }
            }      
        }
    }

    void OnTriggerExit(Collider leavingCollider)
    {
        GameObject exitGO = leavingCollider.gameObject;
        // Only a drone this station connected is released. Clearing initializedDirection lets
        // programDrone on a later programmer act on it again, and the brain is disconnected before
        // the references are dropped.
        if (exitGO.layer == 19 && droneAnchorControl != null)
        {
            programmerRay.enabled = false;
            checkStay = false;
            droneBrainControl.initializedDirection = false;
            droneBrainControl.setGuided(false, GridDirection.None);
            droneBrainControl.setConnectedProgrammer(null);
            droneBrainControl = null;
            droneAnchorControl = null;
        }
    }
}
