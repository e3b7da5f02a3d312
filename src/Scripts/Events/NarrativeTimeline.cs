using UnityEngine;
using System.Collections;

public class NarrativeTimeline : SwitchablePattern {

    public bool active = true;
    public bool playOnlyOnce = true;

    public bool onActionPress = false;
    public bool blockPlayerInput = false;

    public EventPlayMode eventPlayMode = EventPlayMode.AllInRow;

    public float delay = 0.0f;

    public bool activateOnSwitchOff = false;

    // multiple types of triggers or controlled starts
    public TimelineStarter timelineStarter = TimelineStarter.InvisibleTrigger;

    public TriggerCharacter triggerCharacter = TriggerCharacter.Clark;
    private int triggerLayer;

    public NarrativeEvent[] narrativeEvents;

    private ClarkControlBrain clarkBrainControl;

    private Collider colliderTrigger = null;

    private int eventsCount; 
    private int currentEventIndex = 0;

    private bool playedAlready = false;
    private bool isPlaying = false;
    private bool stopTimeline = true;
    private bool blockActive = false;

    private int storedCurrentEventIndex;
    private bool storedPlayedAlready;
    private bool storedActive;

    public bool debug = false;

    internal void Awake()
    {
        clarkBrainControl = Common.clarkBrainControl;
        colliderTrigger = collider;

        eventsCount = narrativeEvents.Length;
        switch (triggerCharacter)
        {
            case TriggerCharacter.Clark:
                triggerLayer = 11;
                break;

            case TriggerCharacter.NPC:
                triggerLayer = 28;
                break;
            case TriggerCharacter.Drone:
                triggerLayer = 19;
                break;
            case TriggerCharacter.Enemy:
                triggerLayer = 14;
                break;

            default:
            triggerLayer = 11;
                break;

        }

        storedCurrentEventIndex = currentEventIndex;
        storedPlayedAlready = playedAlready;
        storedActive = active;

        if (!Common.savedFileLoad)
            initialize(true);
    }

    private void initialize(bool fromStart)
    {
        switch (timelineStarter)
        {
            case TimelineStarter.InvisibleTrigger:
                enabled = false;

                // if timeline has not been played or multiple events but not all played yet
                if (active && ((!playedAlready) | (!playOnlyOnce) | ((eventPlayMode == EventPlayMode.StepByStep) & (currentEventIndex < eventsCount -1))))
                {
                    colliderTrigger.enabled = true;

                    // if the container to the script has a rigidbody, it needs to be updated to actually toggle the
                    // OnTriggerEnter event...without movement, it does not recognise the collider
                    if (rigidbody != null)
                    {
                        // far away character pos, one way force update to happen
                        Vector3 temp_pos = transform.position;
                        transform.position = new Vector3(temp_pos.x, 100f, temp_pos.z);

                        //back to zero character pos, because forth way is not registered, if the script is directly called
                        transform.position = temp_pos;
                    }

                }
                else
                {
                    colliderTrigger.enabled = false;
                }

                break;

            case TimelineStarter.Automatic:
                if (active)
                {
                    if ((!playedAlready) | (!playOnlyOnce))
                    {
                        enabled = true;

                        if (blockPlayerInput)
                        {
                            clarkBrainControl.adjustNarrativeBlock(1);
                            blockActive = true;
                        }

                    }
                    else
                        enabled = false;
                }
                else
                    enabled = false;

                break;

            case TimelineStarter.SwitchEnergy:
                enabled = false;
                break;
        }
    }

    internal void Start()
    {
        if (timelineStarter == TimelineStarter.Automatic)
        {
            startTimeline(delay);
            playedAlready = true;
            enabled = false;
        }
    }
	
    public void respawn()
    {
        StopAllCoroutines();
        
        foreach(NarrativeEvent narrativeEvent in narrativeEvents)
            narrativeEvent.interruptResetEvent();

        // needed to avoid the continuation of an enumerator or other callback in progress
        stopTimeline = true;
        isPlaying = false;

        // restore the store states
        currentEventIndex = storedCurrentEventIndex;
        playedAlready = storedPlayedAlready;
        active = storedActive;

        // if blocked deactivate
        if ((blockPlayerInput) && (blockActive))
        {
            clarkBrainControl.adjustNarrativeBlock(-100);
            blockActive = false;
        }

        // all the rest is handled by the respawn triggering initialize method
        initialize(false);
    }

    public void updateRespawnSetup()
    {
        if (eventPlayMode == EventPlayMode.StepByStep)
            storedCurrentEventIndex = currentEventIndex;

        storedPlayedAlready = playedAlready;
        storedActive = active;
    }

    public void translateToFileData(LevelSaveData levelData, int index)
    {
        levelData.narrativeCurrentEvent[index] = storedCurrentEventIndex;
        levelData.narrativePlayedAlready[index] = storedPlayedAlready;
        levelData.narrativeActive[index] = storedActive;
    }

    public void restoreFromFileData(LevelSaveData levelData, int index)
    {
        storedCurrentEventIndex = levelData.narrativeCurrentEvent[index];
        storedPlayedAlready = levelData.narrativePlayedAlready[index];
        storedActive = levelData.narrativeActive[index];
    }


    public void activateTrigger(bool triggerActive)
    {
        collider.enabled = triggerActive;
    }

    internal void setActive(bool activate)
    {

        active = activate;

        if (activate)
        {
            initialize(false);

            if (timelineStarter == TimelineStarter.Automatic && enabled) // if timeline is set to start on awake, call Start() upon activation
                Start();
        }
        else
        {
            enabled = false;

            if (timelineStarter == TimelineStarter.InvisibleTrigger)
                colliderTrigger.enabled = false;
        }
    }

    internal override void switchOn()
    {
        // if it should be activated from startup i.e. Start, it should not have the duplicate command from switch of
        if (active && !isPlaying && (timelineStarter == TimelineStarter.SwitchEnergy))
        {
            // if conditions require on a once basis (not all possible)
            if (!playedAlready || ((playedAlready == true) && (playOnlyOnce == false)))
            {
                base.switchOn();

                if (blockPlayerInput)
                {
                    clarkBrainControl.adjustNarrativeBlock(1);
                    blockActive = true;
                }

                startTimeline(delay);

                playedAlready = true;
            }
        }
    }

    internal override void switchOff()
    {
        if (activateOnSwitchOff)
        {
            active = true;

            switchOn();
        }
    }

    internal void OnTriggerEnter(Collider enteringCollider)
    {
        if (!onActionPress && !isPlaying && (timelineStarter == TimelineStarter.InvisibleTrigger))
        {
            if (enteringCollider.gameObject.layer == triggerLayer)
            {
                pullTrigger();
            }
        }
    }

    internal void interactWithClark()
    {
        if (onActionPress && !isPlaying && (timelineStarter == TimelineStarter.InvisibleTrigger))
        {
            pullTrigger();
        }
    }

    private void pullTrigger()
    {
        if (blockPlayerInput)
        {
            clarkBrainControl.adjustNarrativeBlock(1);
            blockActive = true;
        }

        startTimeline(delay);

        playedAlready = true;

        // only disable the trigger instantly, if action needs to be taken, never disable, as we want to give the player
        // the chance to return or the ui to be displayed a second time.
        if (!onActionPress)
            colliderTrigger.enabled = false;
    }

    internal void startTimeline(float startDelay)
    {
        stopTimeline = false;
        isPlaying = true;

        if (eventPlayMode == EventPlayMode.ChooseOneRandom)
            currentEventIndex = Random.Range(0, narrativeEvents.Length);


        if (currentEventIndex < eventsCount)
        {
            if (startDelay > 0.0f)
            {
                StartCoroutine(delayTimelineStart(startDelay));
            }
            else
                narrativeEvents[currentEventIndex].setCallbackAndStart(handleNextEvent);
        }

    }

    private IEnumerator delayTimelineStart(float delay)
    {
        yield return new WaitForSeconds(delay);

        narrativeEvents[currentEventIndex].setCallbackAndStart(handleNextEvent);
    }

    private void handleNextEvent()
    {
        // if timeline is not aborted
        if(!stopTimeline)
        {
            // if timeline is finished
            bool timelineFinished = false;
            
            switch(eventPlayMode)
            {
                case EventPlayMode.AllInRow:

                    // raise event index
                    currentEventIndex++;

                    // proceed to next event in line or end timeline
                    if (currentEventIndex < eventsCount)
                        narrativeEvents[currentEventIndex].setCallbackAndStart(handleNextEvent);
                    else
                    {
                        if (colliderTrigger != null)
                            collider.enabled = !playOnlyOnce;

                        currentEventIndex = 0;
                        timelineFinished = true;
                    }

                    break;

                case EventPlayMode.StepByStep:

                    // raise event index
                    currentEventIndex++;

                    // check if another step can be performed or command should only be played once
                    if (currentEventIndex < eventsCount)
                    {
                        if (colliderTrigger != null)
                            collider.enabled = true;
                    }
                    else
                    {
                        // keep at the last event step
                        currentEventIndex = eventsCount - 1;

                        // if it needs to be played only once, stop it
                        if (colliderTrigger != null)
                            collider.enabled = !playOnlyOnce;
                    }

                        timelineFinished = true;
                        break;

                case EventPlayMode.ChooseOneRandom:

                    // if it needs to be played only once, stop it
                    if (colliderTrigger != null)
                        collider.enabled = !playOnlyOnce;

                    timelineFinished = true;
                    break;

            }

            if (timelineFinished)
            {
                isPlaying = false;

                // remove the block for story moments
                if ((blockPlayerInput) && (blockActive))
                {
                    clarkBrainControl.adjustNarrativeBlock(-1);
                    blockActive = false;
                }
            }
        }

    }

    public enum EventPlayMode
    {
        AllInRow,
        StepByStep,
        ChooseOneRandom
    }


    public enum TimelineStarter
    {
        Automatic,
        InvisibleTrigger,
        SwitchEnergy
    }

    public enum TriggerCharacter
    {
        Clark,
        NPC,
        Enemy,
        Drone
    }

}
