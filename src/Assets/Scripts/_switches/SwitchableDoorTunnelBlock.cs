/*
 * Slides a door blade between the heights of two marker transforms, opening on switchOn and
 * closing on switchOff. setDoorAnimation sets the target height and state, then enables the
 * component. Update steps the blade each frame, snaps it onto the target when the next step would
 * pass it, sets the separate move-block collider and disables itself. While something overlaps
 * this object's trigger, closing pauses but opening continues. storedIsOpen is the respawn
 * snapshot that updateRespawnSetup captures, the level data saves and restores, and respawn
 * reapplies.
 */
using UnityEngine;

internal class SwitchableDoorTunnelBlock : SwitchablePattern, SwitchRespawnInterface
{
    public enum DoorStatus
    {
        closed,
        closing,
        open,
        opening
    }
    /// <summary>
    /// Inspector choice for the starting state, read only in Awake when no save is loading.
    /// </summary>
    public bool isClosed = true;
    /// <summary>
    /// Only the blade moves; this object, which receives the trigger messages, stays in place.
    /// </summary>
    public Transform doorBlade;
    public Transform doorOpenPosition;
    public Transform doorClosedPosition;
    public Collider doorMoveBlock;
    private Transform door;
    private float doorDestY;
    private float doorClosedY;
    private float doorOpenY;
    private float doorSondeY;
    private float doorY;
    private bool doorBlocked = false;
    public DoorStatus doorState;
    public float doorSpeed = 13f;
    public AudioSource audioDoorCloses;
    public AudioSource audioDoorOpens;
    bool doPlayAudio = false;
    bool isPlayingAudio = false;
    public bool soundOn;
    bool storedIsOpen;

    internal void Awake()
    {
        // Both heights are read once here, so moving the marker transforms afterwards does not
        // change where the blade stops.
        doorOpenY = doorOpenPosition.position.y;
        doorClosedY = doorClosedPosition.position.y;
        door = doorBlade.transform;
        if (!Common.savedFileLoad)
        {
            initialize(!isClosed);       
            updateRespawnSetup(); //SIDE_INFO: It's very important to call directly after initialize, so storedStatus is the same in Awake and respawn call.
        }
    }

    /// <summary>
    /// Puts the blade straight at its resting height without motion or sound, and sets state and
    /// move-block to match; setDoorAnimation replaces doorDestY before any move starts.
    /// </summary>
    private void initialize(bool open)
    {
        if (!open)
        {
            doorState = DoorStatus.closed;
            doorDestY = doorOpenY;
            doorMoveBlock.enabled = true;
            door.position = new Vector3(door.position.x, doorClosedY, door.position.z);
        }
        else
        {
            doorState = DoorStatus.open;
            doorDestY = doorClosedY;
            doorMoveBlock.enabled = false;
            door.position = new Vector3(door.position.x, doorOpenY, door.position.z);
        }
    }

    public void respawn()
    {
        // Disabling first keeps Update from moving the blade before initialize places it; all
        // motion and audio flags are cleared so nothing from an interrupted move survives.
        enabled = false;
        audioDoorCloses.Stop();
        audioDoorOpens.Stop();
        doorBlocked = false;
        doPlayAudio = false;
        isPlayingAudio = false;
        initialize(storedIsOpen);
    }

    public void updateRespawnSetup()
    {
        // A blade still opening is stored as open and one still closing as closed, so a snapshot
        // taken mid-move records the direction it was heading.
        if (doorState == DoorStatus.open || doorState == DoorStatus.opening)
        {
            storedIsOpen = true;
        }
        else
        {
            storedIsOpen = false;
        }
    }

    public void translateToFileData(LevelSaveData levelData, int index)
    {
        // Written into the slideUpOpen array, the same array the slide-up door uses, at the slot
        // given by index.
        levelData.slideUpOpen[index] = storedIsOpen;
    }

    public void restoreFromFileData(LevelSaveData levelData, int index)
    {
        storedIsOpen = levelData.slideUpOpen[index];
    }

    internal void Update()
    {
        doorY = this.door.position.y;
        float doorStep = doorDestY - doorY;
        if (doorStep != 0.0f)
        {
            // Speed is divided by the remaining distance, so steps grow near the target; with
            // doorSpeed 13 and 2 units left the blade moves at 6.5 per second, with 0.5 left at
            // 26.
            float step = doorSpeed / doorStep;
            doorSondeY = doorY + (step * Time.deltaTime);
            // These checks treat the closed marker as lying below the open one: closing overshoots
            // when the probe drops below the target, and opening when it rises above it. While
            // doorBlocked is set, neither closing branch runs.
            if (!doorBlocked && doorState == DoorStatus.closing && doorSondeY < doorDestY)
            {
                door.position = new Vector3(door.position.x, doorDestY, door.position.z);
                doorState = DoorStatus.closed;
                doorMoveBlock.enabled = true;
                enabled = false;
            }
            else if (!doorBlocked && doorState == DoorStatus.closing)
            {
                door.position = new Vector3(door.position.x, doorSondeY, door.position.z);
            }
            // Opening ignores doorBlocked, clears it on arrival and removes the move-block.
            if (doorState == DoorStatus.opening && doorSondeY > doorDestY)
            {
                door.position = new Vector3(door.position.x, doorDestY, door.position.z);
                doorState = DoorStatus.open;
                doorBlocked = false;
                doorMoveBlock.enabled = false;
                enabled = false;
            }
            else if (doorState == DoorStatus.opening)
            {
                door.position = new Vector3(door.position.x, doorSondeY, door.position.z);
            }
        }
        else
        {
            // Already at the target, for example after a switch call that did not change
            // direction: settle any in-between state and stop updating.
            if (doorState == DoorStatus.opening)
            {
                doorState = DoorStatus.open;
                doorMoveBlock.enabled = false;
            }
            else if (doorState == DoorStatus.closing)
            {
                doorState = DoorStatus.closed;
            }
            enabled = false;
        }
        // The rest of this call still runs in the frame the component disables itself, so the
        // sound is stopped on arrival.
        if (soundOn)
        {
            if (doPlayAudio)
            {
                // A new request cuts off the running clip before the one for the new direction
                // starts; in any other state nothing plays and doPlayAudio stays set.
                if (audioDoorCloses.isPlaying)
                {
                    audioDoorCloses.Stop();
                }
                else if (audioDoorOpens.isPlaying)
                {
                    audioDoorOpens.Stop();
                }
                switch (doorState)
                {
                    case DoorStatus.opening:
                        audioDoorOpens.Play();
                        isPlayingAudio = true;
                        doPlayAudio = false;
                        break;
                    case DoorStatus.closing:
                        audioDoorCloses.Play();
                        isPlayingAudio = true;
                        doPlayAudio = false;
                        break;
                }
            }
            else
            {
                isPlayingAudio = false;
            }
            if (isPlayingAudio && (doorState == DoorStatus.closed || doorState == DoorStatus.open))
            {
                if (audioDoorCloses.isPlaying)
                {
                    audioDoorCloses.Stop();
                }
                if (audioDoorOpens.isPlaying)
                {
                    audioDoorOpens.Stop();
                }
                isPlayingAudio = false;
            }

        }
    }

    internal override void switchOn()
    {
        setDoorAnimation(true);
    }



    internal override void switchOff()
    {
        setDoorAnimation(false);
    }

    void OnTriggerEnter(Collider enteringCollider)
    {
        doorBlocked = true;
    }

    void OnTriggerExit(Collider leavingCollider)
    {
        doorBlocked = false;
    }

    private void setDoorAnimation(bool open)
    {
        // A request that does not change direction leaves target and state alone. Closing turns on
        // the move-block at the start, while opening leaves it on until the blade is fully open.
        // The component is enabled every time so Update can settle or resume the move.
        if (open && (doorState == DoorStatus.closed || doorState == DoorStatus.closing))
        {
            doorDestY = doorOpenY;
            doorState = DoorStatus.opening;
        }
        else if (!open && (doorState == DoorStatus.open || doorState == DoorStatus.opening))
        {
            doorDestY = doorClosedY;
            doorState = DoorStatus.closing;
            doorMoveBlock.enabled = true;
        }
        doPlayAudio = true;
        enabled = true;
    }
}
