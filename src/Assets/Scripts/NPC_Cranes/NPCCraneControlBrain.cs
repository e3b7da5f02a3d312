using UnityEngine;
using System.Collections;

// brain of behaviour control
//
// moves all other subscripts and animations in order to
// - route base movement
// - turret and head movement
// - body animation
// - hurt and death
//
// is able to
// - control the base move with randomized and narrated intentions
// - control the turret rotation with randomized and narrated intentions
// - control the animations
// - process both kind of behaviours randomized or script based

internal class NPCCraneControlBrain : NPCNarratablePattern {
    // all sub script controls
    private Transform crane_trans, towel_trans;
    private NPCCraneControlBase baseControl;
    private NPCCraneControlTurret turretControl;
    private NPCCraneControlHeart heartControl;
    private NPCCraneControlAnimation animControl;
    private NPCCraneControlDamageBeam damageControl;
    internal NPCCraneSaveData saveData;

    //temporary behaviour
    private float delayShort, delayLong, gesture00Time, gesture01Time, gesture02Time, gesture03Time;
    private NPCMode mode = NPCMode.Idle;
    private NPCNarrativeBehaviour narrativeBehaviour = NPCNarrativeBehaviour.None; // wait behaviour for uniformity
    private GenericCallback narrativeCallback;
    private bool doRespawn;

    public bool debug;

    public NPCCraneControlBrain() {
    }

    /// <summary>
    /// Starts disabled; setUp and initialize decide whether Update runs at all.
    /// </summary>
    internal void Awake() {

        // wait for utilisation of sub controls
        enabled = false;

    }

    // access functions
    //
    // called by heart

    public void setUp(NPCCraneControlHeart controlHeart) {

        heartControl = controlHeart;
        baseControl = controlHeart.baseControl;
        turretControl = controlHeart.turretControl;
        animControl = controlHeart.animationControl;
        damageControl = controlHeart.damageControl;
        saveData = controlHeart.saveData;
        crane_trans = controlHeart.crane_trans;
        towel_trans = controlHeart.towel_trans;

        // set gesture time vars
        delayLong = controlHeart.delayLong;
        delayShort = controlHeart.delayShort;
        gesture00Time = controlHeart.gesture00Time;
        gesture01Time = controlHeart.gesture01Time;
        gesture02Time = controlHeart.gesture02Time;
        gesture03Time = controlHeart.gesture03Time;

        // set initial behaviour modes, must be in accordance to concrete NPC in heart control scripts
        mode = controlHeart.initialMode;
        narrativeBehaviour = controlHeart.initialBehaviour;

        // set initial respawn vars and values   
        doRespawn = heartControl.doRespawn;
        // The respawn snapshot starts as the editor-given mode and behaviour.
        saveData.respawnNPCMode = mode;
        saveData.respawnBehaviour = narrativeBehaviour;

        //brain itself standard is deactivated, it will enabled when randomized or narrative behaviour is wished
        //wait for utilization of sub controls
        enabled = false;

        // On a loaded save, initialize is skipped and the brain stays disabled until a respawn or
        // narration event.
        if (!Common.savedFileLoad) {
            initialize();
        }

    }


    // reset vars and restore starting individual behaviour when cleared and object is activated
    //
    private void initialize() {

        // Only Randomized leaves the brain enabled. The other setters disable it, and pause, move
        // and turn behaviours do nothing here.
        switch(mode) {
            case NPCMode.Randomized:
                enabled = true;
                break;
            case NPCMode.Narrated:
                switch (narrativeBehaviour) {
                    case NPCNarrativeBehaviour.Shake: // default deactivate status
                        setShaking();
                        break;
                    case NPCNarrativeBehaviour.Dance:
                        setDancing();
                        break;
                    case NPCNarrativeBehaviour.Talk:
                        setTalking(true);
                        break;
                    case NPCNarrativeBehaviour.StartIdle:
                        setIdle();
                        break;
                    case NPCNarrativeBehaviour.Deactivate:
                        deactivate();
                        break;
                    case NPCNarrativeBehaviour.GestureOne:
                        setGesture(1);
                        break;
                    case NPCNarrativeBehaviour.GestureTwo:
                        setGesture(2);
                        break;
                    case NPCNarrativeBehaviour.GestureThree:
                        setGesture(3);
                        break;
                }
                break;
            case NPCMode.Idle:
                setIdle();
                break;
            case NPCMode.Off:
                deactivate();
                break;
        }

    }

    //called by death slider callback in heart
    //
    public void respawn() {

        // respawn setting starting conditions via saveData struct when after triggered death, otherwise do nothing
        if (doRespawn) {
            // Pending callbacks are dropped first, so none fire into a crane being reset.
            clearCallbacks();
            animControl.resetAnimation();
            StartCoroutine(completeRespawn());
        } 

    }

    //needs to know if animation finished, many updates during animation
    //
    System.Collections.IEnumerator completeRespawn() {

        // Polls once per frame until the reset animation ends, so positions are restored only
        // after it finishes.
        while (animControl.getIsAnimating()) {
            yield return null;
        }
        // get existing brain behaviour for respawn setting
        mode = saveData.respawnNPCMode;
        narrativeBehaviour = saveData.respawnBehaviour;

        // reset subcontrol machine vars
        baseControl.restoreSavedState(saveData);
        // The turret must be restored before initialize, whose setters align the base to the
        // turret direction.
        turretControl.restoreSavedState(saveData);
        if (damageControl != null) {
            damageControl.resetTrigger(true);
        }
        //reset the machine
        initialize(); // recalls setUpMachine via saveData struct for concerning modifications
    }

    public void updateRespawnSetup() {

        // set brainmode and behaviour for respawn
        saveData.respawnNPCMode = mode;

        // Only Dance, Talk and Shake persist. Gestures, moves, pauses and turns respawn as
        // StartIdle. Randomized falls to None, which initialize ignores for that mode.
        switch (mode) {
            case NPCMode.Narrated:
                if (narrativeBehaviour == NPCNarrativeBehaviour.Dance) { // set dancing, else generally set idle
                    saveData.respawnBehaviour = narrativeBehaviour;
                } else if (narrativeBehaviour == NPCNarrativeBehaviour.Talk) {  // set talking
                    saveData.respawnBehaviour = narrativeBehaviour;
                } else if (narrativeBehaviour == NPCNarrativeBehaviour.Shake) {
                    saveData.respawnBehaviour = narrativeBehaviour;
                } else {
                    saveData.respawnBehaviour = NPCNarrativeBehaviour.StartIdle; // generally set idle
                }
                break;
            case NPCMode.Idle:
                saveData.respawnBehaviour = NPCNarrativeBehaviour.StartIdle; // generally set idle
                break;
            case NPCMode.Off:
                saveData.respawnBehaviour = NPCNarrativeBehaviour.Deactivate;
                break;
            default:
                saveData.respawnBehaviour = NPCNarrativeBehaviour.None;
                break;
        }

        // call sub controls for respawn update - update only working when these are not the same as initial setup by editor
        baseControl.saveCurrentState(saveData);
        turretControl.saveCurrentState(saveData);

    }

    // mode passing function from NPCNarratable pattern implements,
    // sets the random walk mode to narrated mode 

    public override void setNarrated(bool narrated) {

        // false is ignored; this never leaves Narrated.
        if (narrated)
            mode = NPCMode.Narrated;

    }

    // set NPC narrative and update functions
    // call narrative behaviour, called by narrator object
    public override void passNarrationEvent(NPCNarrativeBehaviour narrativeBehaviour, GenericCallback callback) {

        mode = NPCMode.Narrated;
        // While a callback is pending, a new one is dropped, not queued.
        if (narrativeCallback == null) {
            narrativeCallback = callback;
        }

        //pass update behaviour to the utilized behaviour functions
        this.narrativeBehaviour = narrativeBehaviour;
        // Enabling lets Update carry out the new behaviour from the next frame.
        enabled = true;

    }

    // stop current narrative behaviour and concerning callbacks
    public override void completeNarrativeBehaviour() {
        narrativeBehaviour = NPCNarrativeBehaviour.None;
        if (narrativeCallback != null) {
            // The field is cleared before the call, so a callback that passes a new event can
            // register its own callback without it being wiped.
            GenericCallback callback = narrativeCallback;
            narrativeCallback = null;
            callback();
        }
    }

    // very important when moving interrupts an expected callback, that e.g. timelines depend on
    public override void clearCallbacks() {

        baseControl.clearNarrativeCallback();
        turretControl.clearNarrativeCallback();
        narrativeCallback = null;

    }

    // change persistent mode from idle to dance - is changed by death trigger or scripted intention (end of talk)
    //
    // start talk, stay on head view direction and stop turning without persistent death sequence
    // -is enough to call once, so no further update here
    public override void setTalking(bool talking) {

        if (talking) { // precaution
			mode = NPCMode.Narrated;
			narrativeBehaviour = NPCNarrativeBehaviour.Talk;
			baseControl.alignBaseToTurret(turretControl.getTurretDirection());
			animControl.startTalkAnimation();
        } else { // false - usage as alternative end of character
			mode = NPCMode.Idle;
			narrativeBehaviour = NPCNarrativeBehaviour.StartIdle;
			animControl.adjustWalkAnimation(RelativeHeadDirection.None, false);
        }
		// Each setter is one-shot: disabling stops Update from restarting the animation every
		// frame.
		enabled = false;

    }
		

    // start dance, stay on head view direction and stop turning (death sequence), persistent change

    public override void setDancing() { // precaution

		mode = NPCMode.Narrated;
		narrativeBehaviour = NPCNarrativeBehaviour.Dance;
        baseControl.alignBaseToTurret(turretControl.getTurretDirection());
        animControl.startDanceAnimation();
		enabled = false;

    }

    /// <summary>
    /// A number outside 1..3 keeps the previous behaviour but still goes to startGestureAnimation.
    /// </summary>
    public override void setGesture(int gestureNumber) {

        mode = NPCMode.Narrated;
        switch (gestureNumber) {
            case 1:
                narrativeBehaviour = NPCNarrativeBehaviour.GestureOne;
                break;
            case 2:
                narrativeBehaviour = NPCNarrativeBehaviour.GestureTwo;
                break;
            case 3:
                narrativeBehaviour = NPCNarrativeBehaviour.GestureThree;
                break;
        }
        baseControl.alignBaseToTurret(turretControl.getTurretDirection());
        animControl.startGestureAnimation(gestureNumber);
        enabled = false;

    }

    /// <summary>
    /// Unlike the other actions, shaking does not align the base to the turret.
    /// </summary>
    public override void setShaking() {

        mode = NPCMode.Narrated;
        narrativeBehaviour = NPCNarrativeBehaviour.Shake;
        animControl.startShakeAnimation();
        enabled = false;
    }

    // start idle, stay on head view direction and proceed turning (end of all), persistent change

    public override void setIdle() { // precaution

        mode = NPCMode.Idle;
        narrativeBehaviour = NPCNarrativeBehaviour.StartIdle;
        baseControl.alignBaseToTurret(turretControl.getTurretDirection());
        animControl.adjustWalkAnimation(RelativeHeadDirection.None, false);
        enabled = false;

    }

    public override void deactivate() {

        mode = NPCMode.Off;
        narrativeBehaviour = NPCNarrativeBehaviour.Deactivate;
        animControl.stopAllAnimations();
        enabled = false;

    }

    public override void removeFromScene() {

        // move away from any possible player trigger position
        Vector3 farAwayFromCrane = new Vector3(0, 1000, 0);
        crane_trans.position = farAwayFromCrane;
        towel_trans.position = farAwayFromCrane;

        deactivate();

    }

    // Update starts depending on mode and enabling depending on brain and sub controls
    //
    public void Update() {
        // Pausing skips all work here, but coroutines already started keep running.
        if (!Common.pauseGame && mode != NPCMode.Off) {

            switch (mode) {
                case NPCMode.Randomized:

                    // legacy mode, brain is only enabled when narrative is existing
                    baseControl.walk(mode, GridDirection.None);
                    break;

                case NPCMode.Narrated:
                    // narrated behaviour
                    switch (narrativeBehaviour) {
                        // PAUSES
                        case NPCNarrativeBehaviour.PauseLong:
                            pause(delayLong);
                            break;
                        case NPCNarrativeBehaviour.PauseShort:
                            pause(delayShort);
                            break;
                        // MOVES
                        case NPCNarrativeBehaviour.MoveZPos:
                            move(GridDirection.ZPositiv);
                            break;
                        case NPCNarrativeBehaviour.MoveXPos:
                            move(GridDirection.XPositiv);
                            break;
                        case NPCNarrativeBehaviour.MoveZNeg:
                            move(GridDirection.ZNegativ);
                            break;
                        case NPCNarrativeBehaviour.MoveXNeg:
                            move(GridDirection.XNegativ);
                            break;
                        // TURNS
                        case NPCNarrativeBehaviour.TurnClock:
                            turn(RotationDirection.Clock);
                            break;
                        case NPCNarrativeBehaviour.TurnCounterclock:
                            turn(RotationDirection.Counterclock);
                            break;
                        case NPCNarrativeBehaviour.TurnAround:
                            turn(RotationDirection.TurnAround);
                            break;
                        // ACTIONS
                            // shake
                        case NPCNarrativeBehaviour.Shake:
                        	setShaking();
							// The setter disabled the brain, so this branch runs once. Coroutines
							// survive a disabled component, so the pause still completes the
							// behaviour.
							StartCoroutine(timePause(gesture00Time));
                        	break;
                            // dance
                        case NPCNarrativeBehaviour.Dance:
                            setDancing();
                        	// wait too because next anim is then very close
                        	StartCoroutine(timePause(gesture00Time));
                            break;
                            // talk
                        case NPCNarrativeBehaviour.Talk:
                            setTalking(true);
                        	// wait too because next anim is then very close
                        	StartCoroutine(timePause(gesture00Time));
                            break;
                            // gestures
                        case NPCNarrativeBehaviour.GestureOne:
                            setGesture(1);
                            StartCoroutine(timePause(gesture01Time));
                            break;
                        case NPCNarrativeBehaviour.GestureTwo:
                            setGesture(2);
                            StartCoroutine(timePause(gesture02Time));
                            break;
                        case NPCNarrativeBehaviour.GestureThree:
                            setGesture(3);
                            StartCoroutine(timePause(gesture03Time));
                            break;
                        // DEACTIVATE
                        case NPCNarrativeBehaviour.StartRandomize:
                            // The mode switches before completion, and the brain stays enabled, so
                            // Update walks randomized from the next frame.
                            mode = NPCMode.Randomized;
                            completeNarrativeBehaviour();
                            clearCallbacks();
                            break;
                        case NPCNarrativeBehaviour.HideFromScene:
                            removeFromScene();
                            completeNarrativeBehaviour();
                            clearCallbacks();
                            break;
                        case NPCNarrativeBehaviour.StartIdle:
                            setIdle();
                            completeNarrativeBehaviour();
                            clearCallbacks();
                            break;
                        case NPCNarrativeBehaviour.Deactivate:
                            deactivate();
                            completeNarrativeBehaviour();
                            clearCallbacks();
                            break;
                    }
                    break;
            }

        }
    }

    /// <summary>
    /// Disabling keeps Update from starting a new pause coroutine every frame.
    /// </summary>
    private void pause(float delay) {
        StartCoroutine(timePause(delay));
        animControl.adjustWalkAnimation(RelativeHeadDirection.None, false);
        enabled = false;
    }

    private void move(GridDirection moveDirection) {

        // the movement method is called recursive in update until grid arrival, so we had to handle the callback by the base control
        // otherwise behaviour would be completed wrongly in the first call of update
        if (baseControl.walk(mode, moveDirection)) { // true, if walk was applied
                // Attached only on the frame the step starts. While the step is blocked, walk
                // returns false each frame and the behaviour stays pending.
                baseControl.setNarrativeCallback(completeNarrativeBehaviour);
        }
        // don't worry about neither stop nor enable false because these are update functions - leading to call until move reached the grid
    }

    private void turn(RotationDirection rotationDirection) {

        //called in narration mode: use only local movementenabled flag, turn on
        // in randomize mode not used because turret turning is controlled by movemnet automatically
        baseControl.stopWalking(); // auto check for stopped
        // The completion callback is attached only when turn returns true.
        if (turretControl.turn(rotationDirection)) {
            turretControl.setNarrativeCallback(completeNarrativeBehaviour);
        }
    }

    // pause and stop movement for a given time
    //
    //requests the pattern complete function
    //
    internal System.Collections.IEnumerator timePause(float delay) {

        yield return new WaitForSeconds(delay);
        completeNarrativeBehaviour();
        // Clearing after completion also drops any callbacks still held by the base and turret.
        clearCallbacks();
    }

}
