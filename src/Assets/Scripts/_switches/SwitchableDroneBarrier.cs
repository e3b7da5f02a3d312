/*
 * Swings a barrier a quarter turn about its local z axis with iTween, resting at 90 degrees when
 * open and 0 when closed. barrierState is where the barrier really is, while cachedBarrierStatus
 * is the state last asked for. A request that comes while something is in the trigger or a
 * rotation is running only updates the cache. When the rotation ends (fixBarrierStatus) or the
 * trigger empties (OnTriggerExit), a cache that differs from the real state is replayed as a new
 * request. storedIsOpen carries the respawn state through save data.
 */
using UnityEngine;
using System.Collections;

class SwitchableDroneBarrier : SwitchablePattern, SwitchRespawnInterface
{
    enum BarrierStatus
    {
        closed,
        closing,
        open,
        opening
    }
    GameObject barrier_move;
    Hashtable rotationHT = new Hashtable();
    Transform barrier_trans;
    iTween.EaseType rotationEase = iTween.EaseType.easeOutBounce;
    /// <summary>
    /// Name of the method iTween calls on barrier_move when a rotation finishes; it must match
    /// fixBarrierStatus exactly.
    /// </summary>
    string rotationDone = "fixBarrierStatus";
    /// <summary>
    /// Duration in seconds of one quarter turn.
    /// </summary>
    float rotationSpeed = 0.6f;
    public bool startsOpen;
    public Collider moveBlockCollider;
    public Renderer[] glows;
    bool isBlocked = false;
    BarrierStatus barrierState;
    BarrierStatus cachedBarrierStatus;
    public AudioSource audioDoorCloses;
    public AudioSource audioDoorOpens;
    public bool soundOn;
    bool storedIsOpen;

    internal void Awake()
    {
        barrier_trans = gameObject.transform;
        barrier_move = gameObject;
        storedIsOpen = startsOpen;
        if (!Common.savedFileLoad)
        {
            initialize(storedIsOpen);
        }
    }

    /// <summary>
    /// Puts the barrier straight at its resting rotation with cache and real state equal, so no
    /// request is left pending.
    /// </summary>
    private void initialize(bool open)
    {
        if (!open)
        {
            barrierState = BarrierStatus.closed;
            cachedBarrierStatus = BarrierStatus.closed;
            moveBlockCollider.enabled = true;
            foreach (Renderer glow in glows)
            {
                glow.enabled = false;
            }
            Quaternion rot = Quaternion.identity;
            barrier_trans.localRotation = rot;
        }
        else
        {
            barrierState = BarrierStatus.open;
            cachedBarrierStatus = BarrierStatus.open;
            moveBlockCollider.enabled = false;

            foreach (Renderer glow in glows)
            {
                glow.enabled = true;
            }
            Quaternion rot = Quaternion.identity;
            rot.eulerAngles = new Vector3(0f, 0f, 90f);
            barrier_trans.localRotation = rot;
        }
        iTween.Init(barrier_move);
    }

    public void respawn()
    {
        // Stopping the tween first keeps a running rotation from finishing after the reset and
        // calling fixBarrierStatus on the restored state.
        iTween.Stop(barrier_move);
        if (soundOn)
        {
            audioDoorCloses.Stop();
            audioDoorOpens.Stop();
        }
        isBlocked = false;
        initialize(storedIsOpen);
    }

    public void updateRespawnSetup()
    {
        if (barrierState == BarrierStatus.open || barrierState == BarrierStatus.opening)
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
        levelData.barriersOpen[index] = storedIsOpen;
    }

    public void restoreFromFileData(LevelSaveData levelData, int index)
    {
        storedIsOpen = levelData.barriersOpen[index];
    }

    internal override void switchOn()
    {
        setBarrierAnimation(true);
    }

    internal override void switchOff()
    {
        setBarrierAnimation(false);
    }
    void OnTriggerEnter(Collider enteringCollider)
    {
        isBlocked = true;       
    }

    void OnTriggerExit(Collider leavingCollider)
    {
        isBlocked = false;
        // Example: switched off while something stood in the barrier, so the cache became closed
        // but the barrier stayed open; leaving now issues that close.
        if (barrierState != cachedBarrierStatus)
        {
            switch (cachedBarrierStatus)
            {
                case BarrierStatus.open:
                    setBarrierAnimation(true);
                    break;
                case BarrierStatus.closed:
                    setBarrierAnimation(false);
                    break;
            }
        }
    }

    private void setBarrierAnimation(bool open)
    {
        // The glows follow the request at once, even when the rotation itself is put off.
        foreach (Renderer glow in glows)
        {
            glow.enabled = open;
        }

        // Only an unblocked barrier resting in the opposite state starts to turn. Closing turns
        // the move-block on at the start, while opening turns it off only in fixBarrierStatus once
        // the turn is done.
        if (!isBlocked && open && barrierState == BarrierStatus.closed)
        {
            if (soundOn)
            {
                audioDoorCloses.Play();
            }
            barrierState = BarrierStatus.opening;
            cachedBarrierStatus = BarrierStatus.open;
            rotateBarrier(true);
        }
        else if (!isBlocked && !open && barrierState == BarrierStatus.open)
        {
            if (soundOn)
            {
                audioDoorCloses.Play();
            }
            barrierState = BarrierStatus.closing;
            cachedBarrierStatus = BarrierStatus.closed;
            rotateBarrier(false);
            moveBlockCollider.enabled = true;
        }
        else if (open && (isBlocked || barrierState == BarrierStatus.closing))
        {
            cachedBarrierStatus = BarrierStatus.open;
        }
        else if (!open && (isBlocked || barrierState == BarrierStatus.opening))
        {            
            cachedBarrierStatus = BarrierStatus.closed;
        }
    }

    private void rotateBarrier(bool up)
    {
        float rotation_z = 0f;
        if (up)
        {
            // iTween RotateBy counts in full turns, so 0.25 is +90 degrees and -0.25 is -90,
            // relative to the current rotation; this is why turns start only from a resting state.
            rotation_z = 0.25f;
        }
        else
        {
            rotation_z = -0.25f;
        }

        // The table is reused for every call, so it is cleared first.
        rotationHT.Clear();
        rotationHT.Add("z", rotation_z);
        rotationHT.Add("time", rotationSpeed);
        rotationHT.Add("easetype", rotationEase);
        rotationHT.Add("oncomplete", rotationDone);
        rotationHT.Add("oncompletetarget", barrier_move);
        iTween.RotateBy(barrier_move, rotationHT);
    }

    /// <summary>
    /// When a turn ends, the in-between state is settled and any request that came in meanwhile is
    /// replayed; for example, switched back on while closing leaves the cache open, so a new
    /// opening starts straight away.
    /// </summary>
    private void fixBarrierStatus()
    {
        if (barrierState == BarrierStatus.opening)
        {
            barrierState = BarrierStatus.open;
        }
        else if (barrierState == BarrierStatus.closing)
        {
            barrierState = BarrierStatus.closed;
        }
        if (barrierState != cachedBarrierStatus)
        {
            switch (cachedBarrierStatus)
            {
                case BarrierStatus.open:
                    setBarrierAnimation(true);
                    break;
                case BarrierStatus.closed:
                    setBarrierAnimation(false);
                    break;
            }
        }
        // The move-block is released only if the barrier is still open after a possible replay,
        // which would have moved it to closing.
        if (barrierState == BarrierStatus.open)
        {
            moveBlockCollider.enabled = false;
        }
    }
}
