/*
 * Turns up to two screen touches, plus the Escape and Menu keys, into player intents for movement,
 * rotation and grappling. scanInput assigns each touch to a circular pad: a move cross, an
 * interactor button, options and game-mode pads at the top corners, and a swipe ring around the
 * bottom-right corner. It then updates private intent flags and HUD feedback. The fetch methods
 * copy those flags into pooled PlayerInput containers, but only while isScanning is true, and they
 * consume one-shot press flags. Holding the options or game-mode pad lets the cross and interactor
 * pads be dragged to new centers. resetInput clears intent and pad state but keeps those centers.
 */
using UnityEngine;

public class InputHandlerTouch : MonoBehaviour, InputHandlerInterface {

  /// <summary>
  /// Gates every fetch method; while false, they return empty containers. resetInput sets it back
  /// to false.
  /// </summary>
  internal bool isScanning = false;

  /// <summary>
  /// Radii are in pixels for a screen nativeVerticalRes tall and are rescaled in Awake.
  /// </summary>
  private const float CROSS_CENTER_RADIUS = 7;
  private const float CROSS_OUTER_RADIUS = 400;
  private const float SWIPER_CENTER_RADIUS = 160;
  private const float SWIPER_OUTER_RADIUS = 600;
  private const float SWIPER_INPUT_RADIUS = 3;
  private const float INTERACTOR_RADIUS = 120;
  private const float OPTIONS_RADIUS = 100;
  private const float GAME_MODE_RADIUS = 100;
  /// <summary>
  /// Seconds, compared against Time.time differences; a touch released within this time can count
  /// as a tap.
  /// </summary>
  private const float TAP_TIME_MAX = 1.0f;

  private CUIHudMenu hud;

  /// <summary>
  /// Reference height for the radius constants. A 1600-pixel-high screen gives screenRatio 2, so
  /// the 400-pixel cross outer radius becomes 800 times the HUD input area scale.
  /// </summary>
  private float nativeVerticalRes = 800f;


  //variables to determine the center of cross pad & interactor
  private UnityEngine.Vector2 crossCenter;
  private UnityEngine.Vector2 interactorCenter;

  //Variables for interactor touch analysis & drag
  bool initializedInteractorDrag = false;
  UnityEngine.Vector2 interactorTouchDown = UnityEngine.Vector2.zero;
  UnityEngine.Vector2 interactorTouch = UnityEngine.Vector2.zero;
  UnityEngine.Vector2 interactorDragRelation = UnityEngine.Vector2.zero;
  /// <summary>
  /// True from a normal-mode touch-down on the interactor until it is released or leaves the pad;
  /// it drives the pressed look of the HUD button.
  /// </summary>
  bool interactorTapchance = false;
  float interactorTouchDownTime = 0.0f;
  /// <summary>
  /// Within this class it is only ever assigned BoxUp. It picks the HUD button images, and when it
  /// is None the interactor pad is skipped unless a menu pad is being dragged.
  /// </summary>
  private InteractionOption interaction = InteractionOption.BoxUp;

  //Variables for interactor swipe analysis
  bool registeredRotationDown = false;
  private float swiperCenterRadius;
  private float swiperOuterRadius;
  private float swiperInputRadius;
  UnityEngine.Vector2 swipeTouchDown = UnityEngine.Vector2.zero;
  /// <summary>
  /// Degrees in 0..360, measured clockwise from screen-up around swiperCenter.
  /// </summary>
  float swipeTouchDownAngle = 0;
  /// <summary>
  /// Unity touch coordinates start at the bottom-left, so this is the bottom-right corner.
  /// </summary>
  UnityEngine.Vector2 swiperCenter;

  //Variables for cross pad analysis
  private float crossCenterRadius;
  private float crossOuterRadius;
  bool initializedCrossPadDrag = false;
  UnityEngine.Vector2 crossTouch = UnityEngine.Vector2.zero;
  /// <summary>
  /// Offset from the pad center to the finger when a drag starts. Keeping it makes the pad follow
  /// the finger without jumping under it.
  /// </summary>
  UnityEngine.Vector2 crossDragRelation = UnityEngine.Vector2.zero;
  RelativeDirection crossDirection = RelativeDirection.None;

  //Variables for interactor interaction analysis
  private float interactorRadius;

  //Variables for menu analysis
  bool optionsDrag = false;
  private float optionsRadius;
  float optionsTouchDownTime = 0;
  bool optionsMenuTapchance = false;
  /// <summary>
  /// Set by a quick tap on the options pad; scanInput consumes it by opening the menu.
  /// </summary>
  bool optionsMenuCall = false;
  UnityEngine.Vector2 optionsCenter;

  //Variables for configuration analysis
  bool gameModeDrag = false;
  private float gameModeRadius;
  float gameModeTouchDownTime = 0;
  bool gameModeMenuTapchance = false;
  /// <summary>
  /// Set by a quick tap on the game-mode pad and cleared by resetInput.
  /// </summary>
  bool gameModeMenuCall = false;
  UnityEngine.Vector2 gameModeCenter;

  //Variables for move input intended
  private bool receivedMoveInput = false;
  private bool moveInputDown = false;
  private GridDirection moveIntention = GridDirection.None;
  private RelativeDirection screenRelativeMove = RelativeDirection.None;

  //Variables for rotation input intended
  private RotationDirection rotationIntention = RotationDirection.Fixed;
  private bool receivedRotationInput = false;
  private bool rotationInputDown = false;

  // Variables for grapple undo input
  private bool interactorInputDown = false;



  /// <summary>
  /// awake routine determine screen partitions
  /// </summary>
  public void Awake(){


    // Common.mainManager.menuHud must already be assigned when this Awake runs.
    hud = Common.mainManager.menuHud;
    float inputAreaScale = hud.getInputAreaScale();

    //Area dimensions are calculated as a ratio to display height
    //Absolute distance values are calculated as ratio to display height

    float screenRatio = Common.setScreenH / nativeVerticalRes;

    crossCenterRadius = CROSS_CENTER_RADIUS * screenRatio;
    crossOuterRadius = CROSS_OUTER_RADIUS * screenRatio * inputAreaScale;
    swiperCenterRadius = SWIPER_CENTER_RADIUS * screenRatio;
    swiperOuterRadius = SWIPER_OUTER_RADIUS * screenRatio;
    // The extra factor of 8 makes this 24 pixels at native height and scale 1. It serves both as
    // the distance a swipe must travel and as the largest movement still accepted as an interactor
    // tap.
    swiperInputRadius = SWIPER_INPUT_RADIUS * screenRatio * inputAreaScale * 8f;
    interactorRadius = INTERACTOR_RADIUS * screenRatio * inputAreaScale;
    optionsRadius = OPTIONS_RADIUS * screenRatio;
    gameModeRadius = GAME_MODE_RADIUS * screenRatio;

    //load corresponding center coordinates from the HUD
    Vector2[] centerTuple = hud.getInputCenters();
    crossCenter = centerTuple[0] * Common.screenScale;
    interactorCenter = centerTuple[1] * Common.screenScale;

    //calculate the remaining center coordinates
    gameModeCenter = new UnityEngine.Vector2(0, Common.setScreenH);
    optionsCenter = new UnityEngine.Vector2(Common.setScreenW/2, Common.setScreenH);
    swiperCenter = new UnityEngine.Vector2(Common.setScreenW, 0);
  }


  /// <summary>
  /// Hands a container obtained from a fetch call back to the shared pool for reuse.
  /// </summary>
  public void recyclePlayerInput(PlayerInput playerInput)
  {
    InputRecyclePool.recycleInputContainer(playerInput);
  }




  public void setScanActive(bool active)
  {
    isScanning = active;
  }

  public bool getScanActive()
  {
    return isScanning;
  }

  /// <summary>
  /// Clears every pad and intent field, but not the Awake radii or the dragged cross and interactor
  /// centers. Returns whether scanning was active and switches scanning off.
  /// </summary>
  public bool resetInput()
  {

    //interactor
    initializedInteractorDrag = false;
    interactorTapchance = false;
    interactorTouchDown = UnityEngine.Vector2.zero;
    interactorTouch = UnityEngine.Vector2.zero;
    interactorDragRelation = UnityEngine.Vector2.zero;
    interactorTouchDownTime = 0.0f;
    interaction = InteractionOption.BoxUp;

    //swipe pad
    registeredRotationDown = false;
    swipeTouchDown = UnityEngine.Vector2.zero;
    swipeTouchDownAngle = 0;
    
    //cross pad
    initializedCrossPadDrag = false;
    crossTouch = UnityEngine.Vector2.zero;
    crossDragRelation = UnityEngine.Vector2.zero;
    crossDirection = RelativeDirection.None;

    //options pad
    optionsDrag = false;
    optionsTouchDownTime = 0;
    optionsMenuTapchance = false;
    optionsMenuCall = false;

    //game mode pad
    gameModeDrag = false;
    gameModeTouchDownTime = 0;
    gameModeMenuTapchance = false;
    gameModeMenuCall = false;

    //move input
    receivedMoveInput = false;
    moveInputDown = false;
    moveIntention = GridDirection.None;
    screenRelativeMove = RelativeDirection.None;

    //rotation input
    rotationIntention = RotationDirection.Fixed;
    receivedRotationInput = false;
    rotationInputDown = false;

    //interaction input
    interactorInputDown = false;


    bool retVal =isScanning;

    isScanning = false;

    return retVal;

  }


  /// <summary>
  /// Always returns a container, new or recycled. receivedMoveInput is not cleared here, so a held
  /// direction is reported on every fetch, while moveInputDown is reported only once per press.
  /// </summary>
  public PlayerInput fetchMoveInput(GridDirection turretHeading)
  {
    PlayerInput playerInput = InputRecyclePool.obtainInputContainer();

    if(isScanning && receivedMoveInput)
    {
      playerInput.receivedMoveInput = true;
      playerInput.moveIntent = moveIntention;
      playerInput.screenRelativeMove = screenRelativeMove;

      if(moveInputDown)
      {
        playerInput.moveInputDown = true;
        // Consumed so the same touch-down is not delivered as a press twice.
        moveInputDown = false;
      }
    }

    return playerInput;
  }

  /// <summary>
  /// Reports one grapple press per qualifying tap, clearing the flag as it is delivered.
  /// </summary>
  public PlayerInput fetchGrappleInput()
  {
    PlayerInput playerInput = InputRecyclePool.obtainInputContainer();

    if(isScanning && interactorInputDown)
    {
      playerInput.grappleInputDown = true;
      interactorInputDown = false;
    }

    return playerInput;
  }



  /// <summary>
  /// Unlike moves, a rotation is consumed on fetch, so one swipe reaches the caller only once.
  /// </summary>
  public PlayerInput fetchRotationInput()
  {
    PlayerInput playerInput = InputRecyclePool.obtainInputContainer();

    if(isScanning && receivedRotationInput)
    {
      receivedRotationInput = false;

      playerInput.receivedRotationInput = true;
      playerInput.rotationIntent = rotationIntention;

      if(rotationInputDown)
      {
        playerInput.rotationInputDown = true;
        rotationInputDown = false;
      }
    }
    return playerInput;
  }


  /// <summary>
  /// Assigns the current touches to the input pads and analyses them.
  /// Opens the menu on an options tap or the escape and menu keys.
  /// </summary>
  public void scanInput()
  {

    //used to indentify touch input in the respective partition
    int crossTouchIndex = -1;
    int rotationTouchIndex = -1;
    int interactionTouchIndex = -1;
    int optionsTouchIndex = -1;
    int gameModeTouchIndex = -1;

    //determine current multitouch state
    int touchCount = Input.touchCount;

    // Only one or two simultaneous touches are analysed. With none, or three or more, every index
    // stays -1 and all pads behave as released.
    if (touchCount == 1)
    {
      //Determine current touch
      Vector2 touch0 = Input.GetTouch(0).position;

      //Determine corresponding functionality
      //MOVE PAD
      if ((touch0 - crossCenter).sqrMagnitude < crossOuterRadius * crossOuterRadius)
      {
        crossTouchIndex = 0;
      }
      //INTERACTOR PAD
      else if ((interaction != InteractionOption.None | optionsDrag | gameModeDrag)  //check fixed inactive button compability
        && (touch0 - interactorCenter).sqrMagnitude < interactorRadius * interactorRadius)
      {
        interactionTouchIndex = 0;
      }
      //OPTION PAD
      else if ((touch0 - optionsCenter).sqrMagnitude < optionsRadius * optionsRadius)
      {
        optionsTouchIndex = 0;
      }
      //GAME MODE PAD
      else if ((touch0 - gameModeCenter).sqrMagnitude < gameModeRadius * gameModeRadius)
      {
        gameModeTouchIndex = 0;
      }

      //SWIPE PAD
      if (!optionsDrag && !gameModeDrag)
      {
        float swipeSquareMag = (touch0 - swiperCenter).sqrMagnitude;

        // Ring test on squared distances. At ratio 1 a touch must lie between 160 and 600 pixels
        // from the bottom-right corner.
        if (swipeSquareMag > swiperCenterRadius * swiperCenterRadius && swipeSquareMag < swiperOuterRadius * swiperOuterRadius)
        {
          rotationTouchIndex = 0;
        }
      }
    }
    else if (touchCount == 2)
    {
      //Determine touch
      Vector2 touch0 = Input.GetTouch(0).position;
      Vector2 touch1 = Input.GetTouch(1).position;


      //Determine corresponding functionality
      //MOVE PAD
      if ((touch1 - crossCenter).sqrMagnitude < crossOuterRadius * crossOuterRadius)
      {
        crossTouchIndex = 1;
      }
      //INTERACTOR PAD
      else if ((interaction != InteractionOption.None | optionsDrag | gameModeDrag)    //check fixed inactive button compability
        && (touch1 - interactorCenter).sqrMagnitude < interactorRadius * interactorRadius)
      {
        interactionTouchIndex = 1;
      }
      //OPTION PAD
      else if ((touch1 - optionsCenter).sqrMagnitude < optionsRadius * optionsRadius)
      {
        optionsTouchIndex = 1;
      }
      //GAME MODE PAD
      else if ((touch1 - gameModeCenter).sqrMagnitude < gameModeRadius * gameModeRadius)
      {
        gameModeTouchIndex = 1;
      }

      //SWIPE PAD
      if (!optionsDrag && !gameModeDrag)
      {
        float swipeSquareMag = (touch1 - swiperCenter).sqrMagnitude;
        if (swipeSquareMag > swiperCenterRadius * swiperCenterRadius && swipeSquareMag < swiperOuterRadius * swiperOuterRadius)
        {
          rotationTouchIndex = 1;
        }
      }

      //MOVE PAD
      if ((touch0 - crossCenter).sqrMagnitude < crossOuterRadius * crossOuterRadius)
      {
        crossTouchIndex = 0;
      }
      //INTERACTOR PAD
      else if ((interaction != InteractionOption.None | optionsDrag | gameModeDrag)    //check fixed inactive button compability
        && (touch0 - interactorCenter).sqrMagnitude < interactorRadius * interactorRadius)
      {
        interactionTouchIndex = 0;
      }
      //OPTION PAD
      else if ((touch0 - optionsCenter).sqrMagnitude < optionsRadius * optionsRadius)
      {
        optionsTouchIndex = 0;
      }
      //GAME MODE PAD
      else if ((touch0 - gameModeCenter).sqrMagnitude < gameModeRadius * gameModeRadius)
      {
        gameModeTouchIndex = 0;
      }

      //SWIPE PAD
      if (!optionsDrag && !gameModeDrag)
      {
        float swipeSquareMag = (touch0 - swiperCenter).sqrMagnitude;
        if (swipeSquareMag > swiperCenterRadius * swiperCenterRadius && swipeSquareMag < swiperOuterRadius * swiperOuterRadius)
        {
          rotationTouchIndex = 0;
        }
      }
    }

    // When no touch is on the options pad, a pending tap younger than TAP_TIME_MAX still opens the
    // menu. For example, a touch down at 10.0 s that is gone at 10.4 s gives 0.4 < 1.
    if (optionsTouchIndex != -1)
    {
      analyseOptionsInput(optionsTouchIndex);
    }
    else
    {
      optionsDrag = false;
      if (optionsMenuTapchance && (UnityEngine.Time.time - optionsTouchDownTime) < TAP_TIME_MAX)
      {
        optionsMenuCall = true;
        optionsMenuTapchance = false;
      }
    }

    if (gameModeTouchIndex != -1)
    {
      analyseGameModeInput(gameModeTouchIndex);
    }
    else
    {
      gameModeDrag = false;
      if (gameModeMenuTapchance && (UnityEngine.Time.time - gameModeTouchDownTime) < TAP_TIME_MAX)
      {
        gameModeMenuCall = true;
        gameModeMenuTapchance = false;
      }
    }

    // Without a cross touch, all move intent is cleared, so movement stops as soon as the finger
    // leaves the pad.
    if (crossTouchIndex != -1)
    {
      analyseMoveInput(crossTouchIndex);
    }
    else
    {
      crossDirection = RelativeDirection.None;

      moveIntention = GridDirection.None;
      screenRelativeMove = RelativeDirection.None;

      receivedMoveInput = false;

      initializedCrossPadDrag = false;
    }
    // Refreshed every call, so the HUD cross returns to None on release.
    hud.setMoveCrossPad(crossDirection);

    //normal drag till release analysis, initial condition for push
    if (interactionTouchIndex != -1)
    {
      analyseInteractionInput(interactionTouchIndex);
    }
    else
    {
      // Leaving the interactor without an analysed release drops the tap, and no grapple is
      // emitted.
      interactorTapchance = false;
    }
    updateInteractorGUI(interactorTapchance);


    // Without a swipe touch, any rotation intent that has not yet been fetched is discarded.
    if (rotationTouchIndex != -1)
    {
      analyseRotationInput(rotationTouchIndex);
    }
    else
    {
      receivedRotationInput = false;
      rotationIntention = RotationDirection.Fixed;
      registeredRotationDown = false;
    }

    // Escape is how Unity reports the Android back button. Any of the three sources leads to the
    // same menu transition.
    if (optionsMenuCall || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown( KeyCode.Menu ))
    {

      // While the HUD blocks input, the request is dropped rather than queued, because
      // optionsMenuCall is cleared either way.
      if (!hud.blockInputReaction)
      {
        hud.moveOutToMenu();
      }

      optionsMenuCall = false;
    }
  }


  /// <summary>
  /// Moves out to the menu when the application is paused
  /// </summary>
  private void OnApplicationPause(bool pauseStatus)
  {
    // Only the transition into pause sends the game to the menu; resuming does nothing here.
    if (pauseStatus)
    {
        if (!hud.blockInputReaction)
        {
          hud.moveOutToMenu();
        }

        optionsMenuCall = false;
    }

  }



  /// <summary>
  /// Began records the time and arms a tap. Moved or Stationary marks a drag, which switches the
  /// cross and interactor pads into reposition mode, and disarms the tap after TAP_TIME_MAX. Ended
  /// or Canceled turns an armed tap into a menu call.
  /// </summary>
  private void analyseOptionsInput(int optionsTouchIndex)
  {
    TouchPhase optionsTouchPhase = Input.GetTouch(optionsTouchIndex).phase;

    if (optionsTouchPhase == TouchPhase.Began)
    {
      optionsTouchDownTime = UnityEngine.Time.time;
      optionsMenuTapchance = true;
    }

    // Stationary also counts, so merely resting a finger on the pad enables repositioning.
    if ((optionsTouchPhase == TouchPhase.Moved) | (optionsTouchPhase == TouchPhase.Stationary))
    {
      optionsDrag = true;
      if ((UnityEngine.Time.time - optionsTouchDownTime) > TAP_TIME_MAX)
      {
        optionsMenuTapchance = false;
      }
    }

    if ((optionsTouchPhase == TouchPhase.Ended) | (optionsTouchPhase == TouchPhase.Canceled))
    {
      if (optionsMenuTapchance)
      {
        optionsMenuCall = true;
        optionsMenuTapchance = false;
      }

      // Forces the next repositioning drag to record a fresh finger offset.
      initializedCrossPadDrag = false;
      initializedInteractorDrag = false;
      optionsDrag = false;
    }
  }


  /// <summary>
  /// Same tap-and-hold logic as analyseOptionsInput, applied to the game-mode pad and its own
  /// flags.
  /// </summary>
  private void analyseGameModeInput(int gameModeTouchIndex)
  {
    TouchPhase gameModeTouchPhase = Input.GetTouch(gameModeTouchIndex).phase;

    if (gameModeTouchPhase == TouchPhase.Began)
    {
      gameModeTouchDownTime = UnityEngine.Time.time;
      gameModeMenuTapchance = true;
    }

    if ((gameModeTouchPhase == TouchPhase.Moved) | (gameModeTouchPhase == TouchPhase.Stationary))
    {
      gameModeDrag = true;
      if ((UnityEngine.Time.time - gameModeTouchDownTime) > TAP_TIME_MAX)
      {
        gameModeMenuTapchance = false;
      }
    }

    if ((gameModeTouchPhase == TouchPhase.Ended) | (gameModeTouchPhase == TouchPhase.Canceled))
    {
      if (gameModeMenuTapchance)
      {
        gameModeMenuCall = true;
        gameModeMenuTapchance = false;
      }

      initializedCrossPadDrag = false;
      initializedInteractorDrag = false;
      gameModeDrag = false;
    }
  }

  /// <summary>
  /// Works in two modes. While a menu pad is held, the touch drags the pad center. Otherwise the
  /// touch position relative to the center becomes a screen direction and a world move.
  /// </summary>
  private void analyseMoveInput(int moveTouchIndex)
  {
    TouchPhase crossTouchPhase = Input.GetTouch(moveTouchIndex).phase;

    //drag mode. touchpad is not positioned absolutely, but DELTA POSITION is used
    if (crossTouchPhase == TouchPhase.Began && (optionsDrag | gameModeDrag))
    {
      crossTouch = Input.GetTouch(moveTouchIndex).position;
      crossDragRelation = crossTouch - crossCenter;

      initializedCrossPadDrag = true;
    }

    //absolute touch mode. transfer position data to intention
    if (crossTouchPhase == TouchPhase.Began && !optionsDrag && !gameModeDrag)
    {
      initializedCrossPadDrag = false; //necessary
      crossTouch = Input.GetTouch(moveTouchIndex).position;
      float squareMagnitude = (crossTouch - crossCenter).sqrMagnitude;

      // Dead zone of crossCenterRadius, 7 pixels at ratio 1. A touch inside it produces no new
      // direction.
      if (squareMagnitude > crossCenterRadius * crossCenterRadius)
      {
        crossDirection = calculateCrossInputDirection(crossCenter, crossTouch);

        // Turns the screen direction into a grid direction using the current turret heading.
        moveIntention = calculateMoveInGameworld(Common.clarkTurretControl.getTurretHeading(), crossDirection);

        receivedMoveInput = true;
        moveInputDown = true;
      }

    }

    //drag mode. touch may on longer drag in center area, if drag mode initialized
    if ((crossTouchPhase == TouchPhase.Moved | crossTouchPhase == TouchPhase.Stationary) && (optionsDrag | gameModeDrag))
    {
      if (initializedCrossPadDrag)
      {
        crossCenter = Input.GetTouch(moveTouchIndex).position - crossDragRelation;
      }
      else
      {
        crossTouch = Input.GetTouch(moveTouchIndex).position;
        crossDragRelation = crossTouch - crossCenter;

        initializedCrossPadDrag = true;
      }
    }

    //line needed TO STAY ACTIVE in continous drag axis mode
    if ((crossTouchPhase == TouchPhase.Moved | crossTouchPhase == TouchPhase.Stationary) && !optionsDrag && !gameModeDrag)
    {
      //deliver Input direction analogue to screen orientation
      initializedCrossPadDrag = false;
      crossTouch = Input.GetTouch(moveTouchIndex).position;
      float squareMagnitude = (crossTouch - crossCenter).sqrMagnitude;

      if (squareMagnitude > crossCenterRadius * crossCenterRadius)
      {
        crossDirection = calculateCrossInputDirection(crossCenter, crossTouch);

        moveIntention = calculateMoveInGameworld(Common.clarkTurretControl.getTurretHeading(), crossDirection);

        receivedMoveInput = true;
      }
    }

    //cleanup variables on release of the cross pad
    if (crossTouchPhase == TouchPhase.Ended)
    {
      crossDirection = RelativeDirection.None;

      moveIntention = GridDirection.None;
      screenRelativeMove = RelativeDirection.None;

      receivedMoveInput = false;

      initializedCrossPadDrag = false;
    }

  }

  /// <summary>
  /// Works like the move pad: a menu hold drags the interactor center. Otherwise a short, nearly
  /// motionless touch becomes a grapple press when it is released.
  /// </summary>
  private void analyseInteractionInput(int interactionTouchIndex)
  {
    TouchPhase interactionTouchPhase = Input.GetTouch(interactionTouchIndex).phase;

    //dragging mode init in configuration or option mode when touch is valid
    if (interactionTouchPhase == TouchPhase.Began && (optionsDrag | gameModeDrag))
    {
      interactorTouch = Input.GetTouch(interactionTouchIndex).position;
      interactorDragRelation = interactorTouch - interactorCenter;

      initializedInteractorDrag = true;
    }

    //initialize normal mode configuration (tap pull)
    if (interactionTouchPhase == TouchPhase.Began && !optionsDrag && !gameModeDrag)
    {
      interactorTouchDown = Input.GetTouch(interactionTouchIndex).position;
      interactorTouchDownTime = UnityEngine.Time.time;

      interactorTapchance = true;
    }

    if ((interactionTouchPhase == TouchPhase.Moved | interactionTouchPhase == TouchPhase.Stationary) && (optionsDrag | gameModeDrag))
    {
      if (initializedInteractorDrag)
      {
        interactorCenter = Input.GetTouch(interactionTouchIndex).position - interactorDragRelation;
      }
      else
      {
        interactorTouch = Input.GetTouch(interactionTouchIndex).position;
        interactorDragRelation = interactorTouch - interactorCenter;

        initializedInteractorDrag = true;
      }
    }

    //display touch action in normal mode
    if ((interactionTouchPhase == TouchPhase.Ended | interactionTouchPhase == TouchPhase.Canceled) && interactorTapchance)
    {

      if ((UnityEngine.Time.time - interactorTouchDownTime) < TAP_TIME_MAX &&
        ((Input.GetTouch(interactionTouchIndex).position - interactorTouchDown).sqrMagnitude < swiperInputRadius * swiperInputRadius)
        )
      {
        interactorInputDown = true;
        //reset rotation on possibly erroneous input
        receivedRotationInput = false;
        rotationIntention = RotationDirection.Fixed;
        registeredRotationDown = false;
      }

      interactorTapchance = false;
      initializedInteractorDrag = false;
    }
  }


  /// <summary>
  /// Call feedback in control state and pressed state
  /// </summary>
  /// <param name="isTouchDown"></param>
  private void updateInteractorGUI(bool isTouchDown)
  {
    if (isTouchDown)
    {
      switch (interaction)
      {
        case InteractionOption.None:
          hud.setInteractionButton(InteractionButtonState.None);
          break;
        case InteractionOption.BoxUp:
          hud.setInteractionButton(InteractionButtonState.GrappleUpActive);
          break;
        case InteractionOption.BoxDown:
          hud.setInteractionButton(InteractionButtonState.GrappleDownActive);
          break;
      }
    }
    else
    {
      switch (interaction)
      {
        case InteractionOption.None:
          hud.setInteractionButton(InteractionButtonState.None);
          break;
        case InteractionOption.BoxUp:
          hud.setInteractionButton(InteractionButtonState.GrappleUpPassive);
          break;
        case InteractionOption.BoxDown:
          hud.setInteractionButton(InteractionButtonState.GrappleDownPassive);
          break;
      }
    }
  }

  /// <summary>
  /// A swipe must begin inside the ring. Once the finger has travelled more than swiperInputRadius,
  /// the change in angle around the corner picks clockwise or counterclockwise, producing one
  /// rotation per touch.
  /// </summary>
  private void analyseRotationInput(int rotationTouchIndex)
  {
    TouchPhase rotationTouchPhase = Input.GetTouch(rotationTouchIndex).phase;


    //on touch begin allow rotation processing and store initial angle
    if (rotationTouchPhase == TouchPhase.Began)
    {
      swipeTouchDown = Input.GetTouch(rotationTouchIndex).position;

      // Uses plain distance against the unsquared radii, repeating the ring test from scanInput.
      float squareMagnitude = (swipeTouchDown - swiperCenter).magnitude;
      if (squareMagnitude > swiperCenterRadius && squareMagnitude < swiperOuterRadius)
      {
        registeredRotationDown = true;

        Vector2 relativeTouchDown = swipeTouchDown - swiperCenter;
        // Atan2(x, y) measures clockwise from screen-up. For example, an offset of (-100,100)
        // gives -45°, which is shifted to 315°.
        swipeTouchDownAngle = Mathf.Atan2(relativeTouchDown.x, relativeTouchDown.y) * Mathf.Rad2Deg;

        if (swipeTouchDownAngle < 0)
        {
          swipeTouchDownAngle += 360;
        }

      }
    }

    //determine angle drift TO STAY ACTIVE
    if ((rotationTouchPhase == TouchPhase.Moved | rotationTouchPhase == TouchPhase.Stationary) && registeredRotationDown)
    {
      Vector2 currentTouch = Input.GetTouch(rotationTouchIndex).position;
      float magnitude = (currentTouch - swipeTouchDown).magnitude;

      // Distance from the start point, not from the ring center, decides when the swipe is long
      // enough.
      if (magnitude > swiperInputRadius)
      {
        Vector2 relativeTouchMove = currentTouch - swiperCenter;
        float swipeTouchMovementAngle = Mathf.Atan2(relativeTouchMove.x, relativeTouchMove.y) * Mathf.Rad2Deg;

        if (swipeTouchMovementAngle < 0)
        {
          swipeTouchMovementAngle += 360;
        }

        float differenceAngle = swipeTouchMovementAngle - swipeTouchDownAngle;

        //correct angle adjust
        if (differenceAngle < -180)
        {
          differenceAngle += 360;
        }
        else if (differenceAngle > 180)
        {
          differenceAngle -= 360;
        }

        // A positive difference is clockwise under this angle convention; exactly zero falls into
        // Counterclock.
        if (differenceAngle > 0)
        {
          rotationIntention = RotationDirection.Clock;
        }
        else
        {
          rotationIntention = RotationDirection.Counterclock;
        }

        receivedRotationInput = true;
        rotationInputDown = true;
        // Disarms the swipe so further movement of the same finger adds no rotation.
        registeredRotationDown = false;
      }
    }

    //reset rotation on release
    if (rotationTouchPhase == TouchPhase.Ended | rotationTouchPhase == TouchPhase.Canceled)
    {
      registeredRotationDown = false;
      receivedRotationInput = false;
      rotationIntention = RotationDirection.Fixed;
    }

  }


  /// <summary>
  /// Vector2.Angle gives the unsigned angle from up, 0..180, and the sign of x picks the side. The
  /// four 90° sectors are turned 30° clockwise from the screen axes: Up spans 15° left to 75° right
  /// of vertical. For example, a touch straight right (angle 90, x&gt;0) gives Right, and one 10°
  /// left of up gives Up. Also stores the result in screenRelativeMove.
  /// </summary>
  private RelativeDirection calculateCrossInputDirection(Vector2 crossCenter, Vector2 crossTouch)
  {
    RelativeDirection direction = RelativeDirection.None;

    // A touch with x exactly 0 takes the left-side branch, giving Up at 0° and Down at 180°.
    float angle = Vector2.Angle(Vector2.up, (crossTouch - crossCenter));

    if ((crossTouch - crossCenter).x > 0)
    {
      if (angle < 75)
      {
        direction = RelativeDirection.Up;
      }
      else if (angle < 165)
      {
        direction = RelativeDirection.Right;
      }
      else
      {
        direction = RelativeDirection.Down;
      }
    }
    else
    {
      if (angle < 15)
      {
        direction = RelativeDirection.Up;
      }
      else if (angle < 105)
      {
        direction = RelativeDirection.Left;
      }
      else
      {
        direction = RelativeDirection.Down;
      }
    }


    screenRelativeMove = direction;
    return direction;
  }



  /// <summary>
  /// Up maps to the turret heading, Down to its opposite, and Right and Left to the two
  /// perpendicular grid directions. For example, heading ZPositiv with Right gives XPositiv. A None
  /// heading or None input yields None.
  /// </summary>
  private GridDirection calculateMoveInGameworld(GridDirection heading, RelativeDirection crossInputDirection)
  {
    GridDirection retVal = GridDirection.None;

    switch (heading)
    {
      case GridDirection.ZNegativ:
        switch (crossInputDirection)
        {
          case RelativeDirection.Up:
            retVal = GridDirection.ZNegativ;
            break;
          case RelativeDirection.Down:
            retVal = GridDirection.ZPositiv;
            break;
          case RelativeDirection.Right:
            retVal = GridDirection.XNegativ;
            break;
          case RelativeDirection.Left:
            retVal = GridDirection.XPositiv;
            break;
        }

        break;

      case GridDirection.ZPositiv:
        switch (crossInputDirection)
        {
          case RelativeDirection.Up:
            retVal = GridDirection.ZPositiv;
            break;
          case RelativeDirection.Down:
            retVal = GridDirection.ZNegativ;
            break;
          case RelativeDirection.Right:
            retVal = GridDirection.XPositiv;
            break;
          case RelativeDirection.Left:
            retVal = GridDirection.XNegativ;
            break;
        }

        break;

      case GridDirection.XNegativ:
        switch (crossInputDirection)
        {
          case RelativeDirection.Up:
            retVal = GridDirection.XNegativ;
            break;
          case RelativeDirection.Down:
            retVal = GridDirection.XPositiv;
            break;
          case RelativeDirection.Right:
            retVal = GridDirection.ZPositiv;
            break;
          case RelativeDirection.Left:
            retVal = GridDirection.ZNegativ;
            break;
        }

        break;

      case GridDirection.XPositiv:
        switch (crossInputDirection)
        {
          case RelativeDirection.Up:
            retVal = GridDirection.XPositiv;
            break;
          case RelativeDirection.Down:
            retVal = GridDirection.XNegativ;
            break;
          case RelativeDirection.Right:
            retVal = GridDirection.ZNegativ;
            break;
          case RelativeDirection.Left:
            retVal = GridDirection.ZPositiv;
            break;
        }

        break;
    }

    return retVal;
  }



}
