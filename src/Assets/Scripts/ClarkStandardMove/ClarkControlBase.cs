/*
 * Moves Clark one grid cell of 5 units at a time, using the input the brain passes to reactOnInput
 * once per frame. Each call first checks for arrival, then tries the one cached input, and then
 * decides whether the new input starts a move, waits in the one-slot cache or goes back to the
 * recycle pool. Last, it steps the figure toward botDestPosition. A move is refused when a raycast
 * hits the collision layer (the pit layer while grappling upward), when the towel reports an NPC
 * conflict, or when the grapple answers Stop; Queue parks the input instead. The target cell is
 * copied into Common.clarkDestX/Z for other code.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class ClarkControlBase : MonoBehaviour, IControlable {
  #region Static Member
  // Variables
  private const int GRID_INT = 5; // as integer
  /// <summary>
  /// Height of the ray origin used by checkClarkCollision, independent of the figure's own y.
  /// </summary>
  private const float COLLISION_HEIGHT = 0.7f;
  #endregion

  #region Private Member
  // Variables
  private int capacityMax = 1;
  /// <summary>
  /// Units per second, so one 5-unit cell takes 5 / 13 ≈ 0.38 s.
  /// </summary>
  private float speed = 13.0f;
  private Transform clarkFigure_trans;
  /// <summary>
  /// Both masks are copied from Common when the component is constructed, so later changes to those
  /// Common fields are not picked up here.
  /// </summary>
  private LayerMask layerCollision = Common.layerClarkMoveCollision;
  private LayerMask layerPits = Common.layerPitMoveCollision;
  private GridDirection clarkMoveDirection = GridDirection.None;
  private RelativeDirection screenRelativeMove = RelativeDirection.None;
  /// <summary>
  /// xStart/zStart hold the cell the current move ends on, not the cell it began on.
  /// setGridDestination advances them as soon as a move is set, so the next move or a reversal is
  /// computed from that cell.
  /// </summary>
  private float xDest;
  private float xStart;
  private float zDest;
  private float zStart;
  private Vector3 botDestPosition;
  /// <summary>
  /// Holds the opposite of the current move; an input equal to it may start while Clark is still
  /// between cells, which turns him back.
  /// </summary>
  private GridDirection possibleDirections;
  /// <summary>
  /// Set by translateClarkPosition, so arrival flags the turret only after a real move.
  /// </summary>
  private bool hasBeenMoved;

  private ClarkControlBrain controlBrain;
  private ClarkControlTowel controlTowel;
  private ClarkControlGrapple controlGrapple;
  private ClarkControlTurret controlTurret;
  // Containers
  private List<PlayerInput> inputCache;
  #endregion

  #region Init
  
  /// <summary>
  /// Must run after Common.clarkFigure_trans and the brain, towel, grapple and turret controls are
  /// registered. The figure's current x and z become the starting cell.
  /// </summary>
  public void setUp() {
    inputCache = new List<PlayerInput>();
    inputCache.Capacity = capacityMax;

    clarkFigure_trans = Common.clarkFigure_trans;
    xStart = clarkFigure_trans.position.x;
    zStart = clarkFigure_trans.position.z;
    controlBrain = Common.clarkBrainControl;
    controlTowel = Common.clarkTowelControl;
    controlGrapple = Common.clarkGrappleControl;
    controlTurret = Common.clarkTurretControl;
    Common.clarkDestX = xStart;
    Common.clarkDestZ = zStart;
  }
  #endregion

  #region Main
  protected void storeInput(PlayerInput playerInput) {
    // With a capacity of 1, any input arriving while one is cached is recycled, so only the older
    // waiting input is kept.
    if ( inputCache.Count < capacityMax ) {
      inputCache.Add(playerInput);
    } else {
      recycleInput(playerInput);
    }
  }

  protected PlayerInput obtainInput() {
    // Callers check inputCache.Count first; an empty cache would throw here.
    PlayerInput playerInput = inputCache[0];
    inputCache.RemoveAt(0);
    return playerInput;
  }

  protected void recycleInput(PlayerInput playerInput) {
    InputRecyclePool.recycleInputContainer(playerInput);
  }

  #endregion

  #region HandleInput
  /// <summary>
  /// Commits an input: it records the screen-relative direction, starts the grid move and returns
  /// the container to the pool.
  /// </summary>
  protected void processInput(PlayerInput playerInput) {
    screenRelativeMove = playerInput.screenRelativeMove;
    setGridDestination(playerInput.moveIntent);
    recycleInput(playerInput);
  }

  public void reactOnInput(PlayerInput playerInput) { // interface implementation
    bool processThisInput = true;
    bool solveCache = true;
    GridDirection oldInput = playerInput.moveIntent;
    bool narrationOverrule = false; 
    // narrative blocking should allow movement, while elevator can be more strict
    if ((controlBrain.narrativeBlock > 0 | controlBrain.elevatorBlock > 0) && !playerInput.narratedInput) {
      narrationOverrule = true;
      processThisInput = false;
    }

    // Arrival is checked before any input is handled, so a finished move frees Clark to take the
    // cached or the new input in the same frame.
    if (clarkMoveDirection != GridDirection.None) {
      checkMoveArrival();
    }

    // A cached input goes first. solveCache turns false, so the new input cannot start a move this
    // frame unless the grapple answers Stop.
    if (inputCache.Count > 0) {
      solveCache = false;
      if (clarkMoveDirection == GridDirection.None) {

        
        //control cached input
        PlayerInput pIn = obtainInput();
        //check ClarkStandard collision and absence of NPC collision
        if (!checkClarkCollision(pIn.moveIntent, pIn.screenRelativeMove) &&
          !controlTowel.checkNPCTowelConflict(NPCProcedures.getVirtualGridDestination(clarkFigure_trans.position, pIn.moveIntent))) {
          //check grapple movement blocking
          if (controlGrapple.isGrappling) {
            CollisionType collisionType = controlGrapple.checkGrappleMoveBlock(pIn.moveIntent);
            // Queue puts the input back into the now-empty cache to retry next frame. Stop
            // discards it and lets the new input be tried below.
            switch (collisionType) {
              case CollisionType.None: // no problem using latest input
                if (!narrationOverrule) { // but not if narration is running
                  processInput(pIn);
                }
                else {
                  recycleInput(pIn);
                }
                break;
              case CollisionType.Queue: // cannot move yet, so keep in cache until grappling has finished
                if (!narrationOverrule) {
                  storeInput(pIn);
                }
                else {
                  recycleInput(pIn);
                }
                break;
              case CollisionType.Stop:  // box beam behind us, no input possible
                solveCache = true;      // hard to explain: ignore input because there is no possibility to use it
                recycleInput(pIn);      // luckily cached input does not have to be looped through every frame
                break;                  // while not moving and not cancelled - this enables queQing (see repetitive code in input)
            }
          }
          else if (!narrationOverrule) { // put together with grapple constraints
            processInput(pIn);
          }
          else {  // in the other case, nothing is taken from the InputPool or CHCache, therefore Recycle the stuff
            recycleInput(pIn);
          }
        }
        else {
          // When the cached input is blocked, processThisInput stays false, so the new input is
          // neither processed nor stored this frame.
          processThisInput = false;
          recycleInput(pIn); 
        }
      }
    }

    /*
     * Process the new given input and check collisions etc. If colliding 
     * with dynamic object (box) wait until collision is resolved
     */
    if (!playerInput.receivedMoveInput | narrationOverrule) {
      recycleInput(playerInput);
      processThisInput = false;
    }
    else { // ignore the original "moveIntent" variables for all subsequent action

      // The new input is only checked when nothing was cached and Clark is idle or asks for the
      // reverse direction. Example: heading +z from z=0, a -z input at z=2 passes here, and
      // setGridDestination sends him back to z=0.
      if (solveCache && (clarkMoveDirection == GridDirection.None | oldInput == possibleDirections)) {
        // cache is solved or turned around, no ClarkStandard obstacles
        if (!checkClarkCollision(oldInput, playerInput.screenRelativeMove)  && // no collision    
          !controlTowel.checkNPCTowelConflict(NPCProcedures.getVirtualGridDestination(clarkFigure_trans.position, oldInput))) { // and no NPC conflict

          // CollisionType.None has no case here, so processThisInput stays true and the input is
          // processed below.
          if (controlGrapple.isGrappling) {
            CollisionType collisionType = controlGrapple.checkGrappleMoveBlock(oldInput);
            switch (collisionType) {
              case CollisionType.Queue:
                storeInput(playerInput);
                processThisInput = false;
                break;
              case CollisionType.Stop:
                recycleInput(playerInput);
                processThisInput = false;
                break;
            }
          }

        }
        else { // Collision detected, cleaning everything up with cache solving
          recycleInput(playerInput);
          processThisInput = false;
        }
      }
      // checked everything: now process or reject new moving input
      if (processThisInput && solveCache && (clarkMoveDirection == GridDirection.None | oldInput == possibleDirections)) {

        processInput(playerInput);

      } else if (processThisInput && playerInput.moveInputDown) {
        storeInput(playerInput);
      } else if (processThisInput) {  // empty input weeds the cache out
        recycleInput(playerInput);
      }
    }

    // Runs after the input logic, so a move started this frame already advances this frame.
    if (clarkMoveDirection != GridDirection.None) {
      translateClarkPosition();
    }
  }

  #endregion
  public GridDirection getMoveDirection() {
    return clarkMoveDirection;
  }
  
  public RelativeDirection getScreenRelativeMove() {
    return screenRelativeMove;
  }

  public Vector3 getMoveDestination() {
    return botDestPosition;
  }

  #region InterfaceImplementation
  /// <summary>
  /// Takes the given x and z as the cell Clark stands on without moving the transform. It also ends
  /// any grapple walk action and flags the turret without checking hasBeenMoved.
  /// </summary>
  public void resetInitialComponentStatus(Vector3 position) { // interface implementation
    xStart = position.x;
    zStart = position.z;
    clarkMoveDirection = GridDirection.None;
    screenRelativeMove = RelativeDirection.None;
    controlGrapple.finalizeWalkbaseAction();
    controlTurret.flagChangedLocation();
    hasBeenMoved = false;
    Common.clarkDestX = xStart;
    Common.clarkDestZ = zStart;
  }

  #endregion

  #region Logic
  private bool checkMoveArrival() {
    bool arrivedAtGrid = false;

    // The exact float test only succeeds because translateClarkPosition snaps the figure onto
    // botDestPosition when it overshoots, and only if the start position was itself a multiple of
    // 5.
    if (clarkFigure_trans.position.x % GRID_INT == 0) {
      if (clarkFigure_trans.position.z % GRID_INT == 0) {
        clarkMoveDirection = GridDirection.None;
        screenRelativeMove = RelativeDirection.None;
        arrivedAtGrid = true;

        // On arrival, the grapple beam is checked for a cut before the walk action is finalized.
        // The turret is flagged only when hasBeenMoved shows the figure actually moved.
        if (controlGrapple.isGrappling) {
          controlGrapple.checkGrappleBeamCut();
        }
        controlGrapple.finalizeWalkbaseAction();
        if (hasBeenMoved) {
          controlTurret.flagChangedLocation();
          hasBeenMoved = false;
        }
      }
    }

    return arrivedAtGrid;
  }

  private bool checkClarkCollision(GridDirection moveIntention, RelativeDirection clarkRelativeMove) {
    bool foundCollision = false;
    bool isGrappling = controlGrapple.isGrappling;
    // Normal moves cast a ray one cell ahead against the collision layer. While grappling with an
    // Up screen-relative move, the same ray tests the pit layer instead.
    if (!isGrappling || (isGrappling &&
       !(clarkRelativeMove == RelativeDirection.Up))) {
      Vector3 rayOrigin = new Vector3(clarkFigure_trans.position.x, COLLISION_HEIGHT, clarkFigure_trans.position.z);
      Ray ray;
      switch (moveIntention) {
        case GridDirection.ZNegativ:
          ray = new Ray(rayOrigin, Vector3.back);
          break;
        case GridDirection.ZPositiv:
          ray = new Ray(rayOrigin, Vector3.forward);
          break;
        case GridDirection.XNegativ:
          ray = new Ray(rayOrigin, Vector3.left);
          break;
        case GridDirection.XPositiv:
          ray = new Ray(rayOrigin, Vector3.right);
          break;
        // GridDirection.None and any other value fall back to a forward ray.
        default:
          ray = new Ray(rayOrigin, Vector3.forward);
          break;
      }
      foundCollision = Physics.Raycast(ray, GRID_INT, layerCollision);
    }
    else if (isGrappling && clarkRelativeMove == RelativeDirection.Up) { // check for pits
      Vector3 rayOrigin = new Vector3(clarkFigure_trans.position.x, COLLISION_HEIGHT, clarkFigure_trans.position.z);
      Ray ray;
      switch (moveIntention) {
        case GridDirection.ZNegativ:
          ray = new Ray(rayOrigin, Vector3.back);
          break;
        case GridDirection.ZPositiv:
          ray = new Ray(rayOrigin, Vector3.forward);
          break;
        case GridDirection.XNegativ:
          ray = new Ray(rayOrigin, Vector3.left);
          break;
        case GridDirection.XPositiv:
          ray = new Ray(rayOrigin, Vector3.right);
          break;
        default:
          ray = new Ray(rayOrigin, Vector3.forward);
          break;
      }

      foundCollision = Physics.Raycast(ray, GRID_INT, layerPits);
    }

    return foundCollision;
  }

  /// <summary>
  /// Trace: at x=10, z=0, XPositiv sets xDest=15, zDest=0, xStart=15 and
  /// possibleDirections=XNegativ.
  /// </summary>
  private void setGridDestination(GridDirection moveIntention) {

    switch (moveIntention) {
      case GridDirection.ZPositiv:
        possibleDirections = GridDirection.ZNegativ;
        zDest = zStart + GRID_INT;
        xDest = xStart;
        zStart = zDest;
        break;
      case GridDirection.XPositiv:
        possibleDirections = GridDirection.XNegativ;
        xDest = xStart + GRID_INT;
        zDest = zStart;
        xStart = xDest;
        break;
      case GridDirection.ZNegativ:
        possibleDirections = GridDirection.ZPositiv;
        zDest = zStart - GRID_INT;
        xDest = xStart;
        zStart = zDest;
        break;
      case GridDirection.XNegativ:
        possibleDirections = GridDirection.XPositiv;
        xDest = xStart - GRID_INT;
        zDest = zStart;
        xStart = xDest;
        break;
    }

    // y is taken from the figure, so moves stay flat. The towel and Common get the new target
    // straight away, before the figure has moved.
    botDestPosition = new Vector3(xDest, clarkFigure_trans.position.y, zDest);
    clarkMoveDirection = moveIntention;
    controlTowel.setClarkDestination(botDestPosition);
    Common.clarkDestX = xDest;
    Common.clarkDestZ = zDest;
  }

  private void translateClarkPosition() {

    switch (clarkMoveDirection) {
      case GridDirection.ZPositiv:
        clarkFigure_trans.position = new Vector3(clarkFigure_trans.position.x,
                                  clarkFigure_trans.position.y,
                                  clarkFigure_trans.position.z + (speed * Time.deltaTime));

        // Clamps onto the exact destination when a frame overshoots; the % GRID_INT arrival test
        // in checkMoveArrival depends on this.
        if (clarkFigure_trans.position.z > botDestPosition.z) {
          clarkFigure_trans.position = botDestPosition;
        }
        break;
      case GridDirection.XPositiv:
        clarkFigure_trans.position = new Vector3(clarkFigure_trans.position.x + (speed * Time.deltaTime),
                                  clarkFigure_trans.position.y,
                                  clarkFigure_trans.position.z);

        if (clarkFigure_trans.position.x > botDestPosition.x) {
          clarkFigure_trans.position = botDestPosition;
        }
        break;
      case GridDirection.ZNegativ:
        clarkFigure_trans.position = new Vector3(clarkFigure_trans.position.x,
                                  clarkFigure_trans.position.y,
                                  clarkFigure_trans.position.z - (speed * Time.deltaTime));

        if (clarkFigure_trans.position.z < botDestPosition.z) {
          clarkFigure_trans.position = botDestPosition;
        }
        break;
      case GridDirection.XNegativ:
        clarkFigure_trans.position = new Vector3(clarkFigure_trans.position.x - (speed * Time.deltaTime),
                                  clarkFigure_trans.position.y,
                                  clarkFigure_trans.position.z);

        if (clarkFigure_trans.position.x < botDestPosition.x) {
          clarkFigure_trans.position = botDestPosition;
        }
        break;
    }

    hasBeenMoved = true;
  }

  #endregion
}
