/*
 * Runs Clark's per-frame control loop. Awake creates the grapple and towel controllers as plain
 * objects, fetches the walkbase, turret, animation and life components, registers them all in
 * Common and then calls their setUp. Each setUp reads the others back from Common, so registration
 * has to come first. Each Update scans input and hands move, rotation and grapple input to their
 * controllers in a fixed order. setControllerActivity turns control on and off, and the narrative
 * and elevator blocks are counters that the walkbase reads.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Control brain. Reads the Inputhandler variables and calls actions.
/// </summary>
public class ClarkControlBrain : MonoBehaviour {
  
  #region member
  internal bool controlsActive = false;
  // component control reference
  private ClarkControlBase controlWalkbase;
  private ClarkControlTurret controlTurret;
  private ClarkControlGrapple controlGrapple;
  private ClarkControlTowel controlTowel;  
  private ClarkAnimationStandardMove controlAnimation;
  private CameraSmoothRotate cameraControl;
  private ManagerClarkLife lifeManager;
  private bool isShuttingDownTimed = false;
  private bool blockControlAtLevelLoad = false;
  internal int narrativeBlock = 0;
  internal int elevatorBlock = 0;
  private GenericCallback grappleAudioCallback;
  #endregion

  #region Init
  private void Awake() {
    UnityEngine.Resources.UnloadUnusedAssets();
    System.GC.Collect();
    cameraControl = Common.cameraControl;
    controlGrapple = new ClarkControlGrapple();
    controlTowel = new ClarkControlTowel();
    controlWalkbase = GetComponent<ClarkControlBase>();
    controlTurret = GetComponent<ClarkControlTurret>();
    controlAnimation = GetComponent<ClarkAnimationStandardMove>();
    lifeManager = GetComponent<ManagerClarkLife>();
    //registering brain and its components
    Common.clarkBrainControl = this;
    Common.clarkBaseControl = controlWalkbase;
    Common.clarkTurretControl = controlTurret;
    Common.clarkGrappleControl = controlGrapple;
    Common.clarkTowelControl = controlTowel;
    Common.clarkLifeManager = lifeManager;
    Common.cameraControl = cameraControl;
    //setting up all things
    controlWalkbase.setUp();
    controlTurret.setUp();
    controlGrapple.setUp();
    controlTowel.setUp();
    controlsActive = false;    
    Common.mainManager.setClarkController(this); 
  }

  private void OnLevelWasLoaded(int level) {
    Common.mainManager.hideGUI(false);
  }
  #endregion

  #region PublicInterface
  /// <summary>
  /// Counts are clamped at zero, so extra releases cannot leave a negative count that would swallow
  /// a later block.
  /// </summary>
  internal void adjustNarrativeBlock(int plusMinus) { // add 1 or remove 1 block
    narrativeBlock += plusMinus;
    if (narrativeBlock < 0) {
      narrativeBlock = 0;
    }
  }

  internal void adjustElevatorBlock(int plusMinus) {
    elevatorBlock += plusMinus;
    if (elevatorBlock < 0) {
      elevatorBlock = 0;
    }
  }

  internal void blockControllerActivation(bool block) {
    blockControlAtLevelLoad = block;
  }

  /// <summary>
  /// While blockControlAtLevelLoad is set, activation requests are ignored. A deactivation that is
  /// not instant waits in waitForMoveFinish until the walkbase and turret stop, then halts the
  /// animation.
  /// </summary>
  internal void setControllerActivity(bool active, bool instantShutDown) {
    if (active) {
      if (!blockControlAtLevelLoad) {
        Common.inputHandler.setScanActive(true);
        controlsActive = true;
        lifeManager.wasJustKilled = false;
        enabled = true;
        // abort coroutine if still running
        if (isShuttingDownTimed) {
          isShuttingDownTimed = false;
          // StopAllCoroutines also ends any grapple audio or gap timer still running on this
          // component.
          StopAllCoroutines();
        }
      }
    } else {
      Common.inputHandler.setScanActive(false); // stops GUI to send input (removes last input)
      controlsActive = false;
      if (instantShutDown) {
        controlAnimation.stopAnimation();
      }
      else {
        StartCoroutine(waitForMoveFinish());
        isShuttingDownTimed = true;
      }
    }
  }

  internal IEnumerator waitForMoveFinish() {
    // Polls once per frame; | evaluates both getters.
    while (controlWalkbase.getMoveDirection() != GridDirection.None | controlTurret.getIsTurning()) {
      yield return null;
    }
    isShuttingDownTimed = false;
    controlAnimation.stopAnimation();
  }
  #endregion

  #region Control
  internal void Update() {
    Common.inputHandler.scanInput();
    // Move input is fetched using the current turret heading, before the turret reacts to this
    // frame's rotation input.
    controlWalkbase.reactOnInput(Common.inputHandler.fetchMoveInput(controlTurret.getTurretHeading()));
    controlTurret.reactOnInput(Common.inputHandler.fetchRotationInput());
    controlGrapple.reactOnInput(Common.inputHandler.fetchGrappleInput());
    controlTowel.updateTowel();
  }
  #endregion

  #region Audio for Animation
  internal void grappleSetAudioTimer(GenericCallback callback, float yieldTime) {
    // A second call before the timer fires replaces this field, so every pending timer invokes the
    // latest callback.
    grappleAudioCallback = callback;
    StartCoroutine(grappleAudioTimer(yieldTime));
  }

  private IEnumerator grappleAudioTimer(float yieldTime) {
    yield return new WaitForSeconds(yieldTime);
    grappleAudioCallback();
  }

  internal void grappleSetGapTimer() {
    // Each call starts its own 0.3 s timer, and the first timer to finish clears grappleGap.
    Common.grappleGap = true;
    StartCoroutine(grappleGapTimer());
  }

  private IEnumerator grappleGapTimer() {
    yield return new WaitForSeconds(0.3f);
    Common.grappleGap = false;
  }
  #endregion

}
