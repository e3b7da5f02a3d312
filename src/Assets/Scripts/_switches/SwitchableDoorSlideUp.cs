/*
 * Moves this object up and down between a closed height and an open height below it, opening on
 * switchOn and closing on switchOff. setDoorAnimation sets the target height and state, then
 * enables the component. Update then steps the door each frame until the next step would pass the
 * target, snaps it there, sets the collider and disables itself. While something overlaps the
 * trigger, closing pauses but opening carries on. storedIsOpen is the respawn snapshot:
 * updateRespawnSetup captures it, the level data saves and restores it, and respawn puts the door
 * back into it through initialize.
 */
using UnityEngine;

internal class SwitchableDoorSlideUp : SwitchablePattern, SwitchRespawnInterface
{
    enum DoorStatus
    {
        closed,
        closing,
        open,
        opening
    }
    private Transform door;
    private float doorDestY;
    /// <summary>
    /// Never assigned in this class, so the closed height is 0.
    /// </summary>
    private float doorClosedY;
    private float doorOpenY;
    private float doorSondeY;
    private float doorY;
    private bool doorBlocked = false;
    public float doorHeight = 3.5f;
    private DoorStatus doorState;
    public float doorSpeed = 13f;
    public AudioSource audioDoorCloses;
    public AudioSource audioDoorOpens;
    bool doPlayAudio = false;
    bool isPlayingAudio = false;
    public bool soundOn;
    public float doorSill = 0.1f;
    bool storedIsOpen;

    internal void Awake()
    {
        // With the defaults (sill 0.1, height 3.5) the open height is 0.1 - 3.5 = -3.4, so opening
        // sinks the door below the floor line.
        doorOpenY = doorSill - doorHeight;
        door = gameObject.transform;
        // The starting state is read from where the door was placed: above -0.5 counts as closed,
        // so a door at 0 starts closed and one at -3.4 starts open.
        if (door.position.y > -0.5)
        {
            storedIsOpen = false;
        }
        else
        {
            storedIsOpen = true;
        }
        // While a save is loading, the door stays as placed; restoreFromFileData only stores the
        // flag and respawn is what moves the door to it.
        if (!Common.savedFileLoad)
        {
            initialize(storedIsOpen);
        }
    }

    /// <summary>
    /// Puts the door straight at its resting height with no motion or sound, and sets state and
    /// collider to match; setDoorAnimation replaces doorDestY before any move starts.
    /// </summary>
    private void initialize(bool open)
    {
        if (!open)
        {
            doorState = DoorStatus.closed;
            doorDestY = doorOpenY;
            collider.enabled = true;
            door.position = new Vector3(door.position.x, doorClosedY, door.position.z);
        }
        else
        {
            doorState = DoorStatus.open;
            doorDestY = doorClosedY;
            collider.enabled = false;           
            door.position = new Vector3(door.position.x, doorOpenY, door.position.z);
        }
    }

    public void respawn()
    {
        // Disabling first keeps Update from moving the door again before initialize places it, and
        // every motion and audio flag is cleared so nothing from an interrupted move carries over.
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
        // A door still opening is stored as open, and one still closing as closed, so a snapshot
        // taken mid-move records where the door was heading.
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
            // Speed is divided by the remaining distance, so steps grow as the door nears the
            // target and keep the sign of doorStep; with doorSpeed 13, 3.4 units left gives 3.82
            // per second and 0.5 left gives 26.
            float step = doorSpeed / doorStep;
            doorSondeY = doorY + (step * Time.deltaTime);
            // Closing moves upward toward 0, so a probe above the target means overshoot and the
            // door is set exactly onto it. While doorBlocked is set, neither closing branch runs
            // and the door holds still.
            if (!doorBlocked && doorState == DoorStatus.closing && doorSondeY > doorDestY)
            {
                door.position = new Vector3(door.position.x, doorDestY, door.position.z);
                doorState = DoorStatus.closed;
                collider.enabled = true;
                enabled = false;
            }
            else if (!doorBlocked && doorState == DoorStatus.closing)
            {
                door.position = new Vector3(door.position.x, doorSondeY, door.position.z);
            }
            // Opening moves downward, so overshoot is a probe below the target; opening ignores
            // doorBlocked and clears it on arrival.
            if (doorState == DoorStatus.opening && doorSondeY < doorDestY)
            {
                door.position = new Vector3(door.position.x, doorDestY, door.position.z);
                doorState = DoorStatus.open;
                doorBlocked = false;
                collider.enabled = false;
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
                collider.enabled = false;
            }
            else if (doorState == DoorStatus.closing)
            {
                doorState = DoorStatus.closed;
            }
            enabled = false;
        }
        // Setting enabled to false above does not end this call, so the sound-stopping block below
        // still runs in the frame the door arrives.
        if (soundOn)
        {
            if (doPlayAudio)
            {
                // A new request first cuts off the running clip, then plays the one matching the
                // direction; in any other state nothing plays and doPlayAudio stays set.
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
        // A request that does not change direction leaves the target and state alone. Closing
        // turns the collider on at the start of the move, while opening leaves it on until Update
        // reaches the open height.
        if (open && (doorState == DoorStatus.closed || doorState == DoorStatus.closing))
        {
            doorDestY = doorOpenY;
            doorState = DoorStatus.opening;
        }
        else if (!open && (doorState == DoorStatus.open || doorState == DoorStatus.opening))
        {
            doorDestY = doorClosedY;
            doorState = DoorStatus.closing;
            collider.enabled = true;
        }
        doPlayAudio = true;
        // Enabled in every case, so Update runs at least once to settle or resume the door.
        enabled = true;
    }
}
