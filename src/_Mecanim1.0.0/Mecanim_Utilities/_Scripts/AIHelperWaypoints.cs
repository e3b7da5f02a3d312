/*
 * Supplies patrol destinations for an enemy from waypoint objects whose positions are copied once
 * in Awake, and plays per-waypoint scan turns and narrations. setUp must run before route queries,
 * because it provides the strategic data, the rotated gesture transform and the obstacle layer.
 * getNextWaypoint advances the index by Loop, PingPong or Randomly mode, with a temporary override
 * taking precedence. While a gesture or narration holds the enemy, it returns the caller's own
 * position instead. Gestures are chained iTween rotations whose completion calls finishScanTurn,
 * which finally marks them Next so the following query moves on. findNearestWaypoint rejoins the
 * route along an L-shaped path, and (0, 1000, 0) means no waypoint.
 */
using UnityEngine;
using System.Collections;

public class AIHelperWaypoints : MonoBehaviour
{
    /// <summary>
    /// When set, waypoint markers stay visible and findNearestWaypoint logs each lane it picks.
    /// </summary>
    public bool debug;
    /// <summary>
    /// Travel direction for Loop and PingPong. PingPong flips it at either end, and in LowerNumber
    /// startScanTurn mirrors left and right turns.
    /// </summary>
    public WaypointDirection waypointDirection;
    public GameObject[] waypoints;
    /// <summary>
    /// Read with the waypoint index in getNextWaypoint, so when it is not empty it needs an entry
    /// for every waypoint that can become current. Narrations temporarily overwrite entries with
    /// None.
    /// </summary>
    public PatrolScanTurn[] patrolScanTurns;
    public NarrativeTimeline narrativeTimeline_A;
    public NarrativeTimeline narrativeTimeline_B;
    public NarrativeTimeline narrativeTimeline_C;
    /// <summary>
    /// Seconds that timeCoolDown waits before invoking the stored callback.
    /// </summary>
    public float coolTime = 4.0f;
    /// <summary>
    /// Degrees per sweep leg; rotate divides this by 360 because iTween.RotateBy takes whole turns.
    /// </summary>
    public float scanTurnAngle = 60.0f;
    /// <summary>
    /// Passed to iTween as "time", so it is the duration of one leg in seconds, and a larger value
    /// sweeps more slowly.
    /// </summary>
    public float scanTurnSpeed = 1.0f;
    public bool repeatNarration;
    public WaypointMode waypointMode = WaypointMode.PingPong;
    /// <summary>
    /// -1 means no start waypoint. Any other value is tried first by the next armed
    /// findNearestWaypoint call, and startNarration sets it to the narrated waypoint.
    /// </summary>
    public int initialWaypointIndex = -1;

    /// <summary>
    /// False arms initialWaypointIndex for one findNearestWaypoint call, which sets it back to true
    /// whether or not the enemy stands on that waypoint.
    /// </summary>
    private bool consumedInitialWaypoint = true;
    /// <summary>
    /// Scratch corners for the L-shaped lanes; only x and z are ever written, so y stays 0.
    /// </summary>
    private Vector3 cornerXPos = Vector3.zero;
    private Vector3 cornerZPos = Vector3.zero;
    private GameObject gesture_move;
    private Transform gesture_trans;
    private Transform turret_trans;
    /// <summary>
    /// Index whose narration entry was blanked and is restored, together with cachedGesture, once
    /// patrol moves to another index. -1 when nothing is pending.
    /// </summary>
    private int cachedIndex = -1;
    
    private EnemyStrategicData strategicData;
    private AITacticWaypointPatrol waypointControl;
    /// <summary>
    /// Zero disables the whole scan-turn and narration branch of getNextWaypoint; setUp also zeroes
    /// it when there is no gesture transform.
    /// </summary>
    int turnCount = 0;
    int waypointsCount = 0;
    /// <summary>
    /// wp, wpReach and distances run parallel to waypoints. wp holds copies of the positions, so
    /// moving a marker after Awake does not change the route.
    /// </summary>
    Vector3[] wp;
    bool[] wpReach;
    float[] distances;
    /// <summary>
    /// Label of the rotation leg in flight, which finishScanTurn reads to choose the next leg.
    /// </summary>
    PatrolScanTurn currentTurn;
    /// <summary>
    /// None when idle, Next when a gesture has ended and the next query may advance, and any other
    /// value while the enemy must hold or a Go sweep is still running.
    /// </summary>
    PatrolScanTurn currentGesture = PatrolScanTurn.None;
    PatrolScanTurn cachedGesture;
    /// <summary>
    /// Takes precedence over waypointMode in getNextWaypoint while it is not None.
    /// </summary>
    WaypointMode overrideMode = WaypointMode.None;
    internal WaypointMode untrapMode = WaypointMode.Randomly;
    /// <summary>
    /// Only the first non-null callback is kept; later setCooldown calls cannot replace it while
    /// one is stored.
    /// </summary>
    GenericCallback timerCallback;
    bool cooling;
    iTween.EaseType rotationEase = iTween.EaseType.easeInOutCirc;
    Hashtable rotationHT = new Hashtable();
    /// <summary>
    /// iTween invokes the method of this name on this object when a leg ends, so the string must
    /// match finishScanTurn.
    /// </summary>
    string rotationDone = "finishScanTurn";
    /// <summary>
    /// Snapshot of the inspector values taken in Awake, which reset restores.
    /// </summary>
    WaypointDirection storedWaypointDirection;
    int storedWaypointIndex;
    /// <summary>
    /// Collision layer used for the lane and line checks, chosen in setUp by enemy type.
    /// </summary>
    LayerMask obstaclesLayer;

    // === INIT =====================================================
    public void Awake()
    {
        // Maps None to Randomly so the configured mode always selects a real strategy.
        if (waypointMode == WaypointMode.None)
        {
            waypointMode = WaypointMode.Randomly;
        }
        storedWaypointDirection = waypointDirection;
        storedWaypointIndex = initialWaypointIndex;
        // With -1 the flag keeps its default of true, so no start waypoint is tried.
        if (initialWaypointIndex != -1)
        {
            consumedInitialWaypoint = false;
        }
        
        // The parallel arrays are sized once here, so waypoints added later are not seen.
        waypointsCount = waypoints.Length;
        if (waypointsCount > 0)
        {
            wp = new Vector3[waypointsCount];
            wpReach = new bool[waypointsCount];
            distances = new float[waypointsCount];

            for (int i = 0; i < waypointsCount; i++)
            {
                wp[i] = waypoints[i].transform.position;
            }

            // Markers are hidden at runtime unless debugging.
            if (!debug)
            {
                foreach (GameObject go in waypoints)
                {
                    go.renderer.enabled = false;
                }
            }
        }
        if (patrolScanTurns == null || patrolScanTurns.Length == 0)
        {
            turnCount = 0;
        }
        else
        {
            turnCount = patrolScanTurns.Length;
        }
    }

    /// <summary>
    /// Copies references from the heart component. Without a gesture transform nothing can rotate,
    /// so turnCount is zeroed, and that also disables narrations because they share the same branch
    /// of getNextWaypoint.
    /// </summary>
    public void setUp(EnemyPatternHeart heartControl, AITacticWaypointPatrol waypointControl)
    {
        strategicData = heartControl.strategicData;
        this.waypointControl = waypointControl;
        turret_trans = heartControl.turret_trans;
        gesture_trans = heartControl.gesture_trans;
        if (gesture_trans != null)
        {
            gesture_move = heartControl.gesture_trans.gameObject;
        }
        else 
        {
            turnCount = 0;
        }

        // Hoverbots test lanes against the flying collision layer; every other type uses the move
        // collision layer.
        if (heartControl.enemyType == EnemyType.Hoverbot)
        {
            obstaclesLayer = Common.layerEnemyFlyingCollision;
        }
        else
        {
            obstaclesLayer = Common.layerEnemyMoveCollision;
        }
    }

    /// <summary>
    /// Returns the helper to its Awake configuration: direction and start waypoint come from the
    /// snapshot, the cooldown is stopped, gesture state is cleared and the gesture transform is
    /// snapped back to the turret's rotation.
    /// </summary>
    public void reset()
    {
        cachedIndex = -1;
        waypointDirection = storedWaypointDirection;
        initialWaypointIndex = storedWaypointIndex;
        if (initialWaypointIndex != -1)
        {
            consumedInitialWaypoint = false;
        }
        // Passing null leaves an already stored callback in place.
        setCooldown(false, null);
        
        if (gesture_trans != null)
        {
            currentTurn = PatrolScanTurn.None;
            currentGesture = PatrolScanTurn.None;
            if (currentGesture != PatrolScanTurn.None)
            {
                StopAllCoroutines();
            }
            gesture_trans.rotation = turret_trans.rotation;
        }
    }

    // === DATA OVERRIDE ==============================================
    public void setCooldown(bool active, GenericCallback callback)
    {
        if (timerCallback == null)
        {
            timerCallback = callback;
        }
        
        if (active)
        {
            StartCoroutine(timeCoolDown());
            cooling = true;
        }
        else if (cooling)
        {
            StopAllCoroutines();
            cooling = false;
        }
    }

    /// <summary>
    /// Any direction other than HigherNumber becomes HigherNumber.
    /// </summary>
    public void invertWaypointDirection()
    {
        if (waypointDirection == WaypointDirection.HigherNumber)
        {
            waypointDirection = WaypointDirection.LowerNumber;
        }
        else
        {
            waypointDirection = WaypointDirection.HigherNumber;
        }
    }

    /// <summary>
    /// A temporary override leaves waypointMode untouched, and passing None with justTempOverride
    /// clears the override.
    /// </summary>
    public void setWaypointMode(WaypointMode mode, bool justTempOverride)
    {
        if (justTempOverride)
        {
            overrideMode = mode;
        }
        else
        {
            waypointMode = mode;
        }
    }

    // === HUB ========================================================
    public Vector3 getWaypoint(int waypointIndex)
    {
        // Out-of-range indices, including -1, give the (0, 1000, 0) marker that this class uses
        // everywhere for "no waypoint".
        if (waypointIndex >= 0 && waypointIndex < waypointsCount)
        {
            return wp[waypointIndex];
        }
        return new Vector3(0, 1000, 0);
    }

    /// <summary>
    /// Passing secondCheck as true skips gestures and narrations and only advances. The ref index
    /// changes only when a new waypoint is found.
    /// </summary>
    public Vector3 getNextWaypoint(Vector3 currentPos, ref int currentWaypointIndex, bool secondCheck = false)
    {
        WaypointMode activeWaypointMode = waypointMode;
        if (overrideMode != WaypointMode.None)
        {
            activeWaypointMode = overrideMode;
        } 
        if (turnCount > 0 && secondCheck == false) // ScanTurns
        {
            // A gesture from an earlier call is still pending. Next is consumed and the code falls
            // through to advance without reading this waypoint's entry, which keeps a finished
            // Stop gesture from restarting; any other value holds the enemy at currentPos.
            if (currentGesture != PatrolScanTurn.None)
            {
                if (currentGesture == PatrolScanTurn.Next)
                {
                    currentGesture = PatrolScanTurn.None;
                }
                else 
                {
                    return currentPos;
                }
            }
            else if (patrolScanTurns[currentWaypointIndex] != PatrolScanTurn.None)
            {
                // Go turns start a sweep and let the enemy leave at once. Stop, two-way and axis
                // turns return currentPos, so the enemy waits until finishScanTurn marks the
                // gesture Next.
                switch (patrolScanTurns[currentWaypointIndex])
                {
                    case PatrolScanTurn.LeftGo:
                    case PatrolScanTurn.RightGo:
                        startScanTurn(patrolScanTurns[currentWaypointIndex]);
                        break;
                    case PatrolScanTurn.LeftStop:
                    case PatrolScanTurn.RightStop:
                    case PatrolScanTurn.LeftRight:
                    case PatrolScanTurn.RightLeft:
                    case PatrolScanTurn.ZPos:
                    case PatrolScanTurn.XPos:
                    case PatrolScanTurn.ZNeg:
                    case PatrolScanTurn.XNeg:
                    case PatrolScanTurn.ZAxis:
                    case PatrolScanTurn.XAxis:
                        startScanTurn(patrolScanTurns[currentWaypointIndex]);
                        return currentPos;
                    // With no timeline assigned, the entry is ignored and the patrol advances as
                    // if it were None.
                    case PatrolScanTurn.Narrative_A:
                        if (narrativeTimeline_A != null)
                        {
                            startNarration(narrativeTimeline_A, currentWaypointIndex);
                            return currentPos;
                        }
                        else
                        {
                            currentGesture = PatrolScanTurn.None;
                        }
                        break;
                    case PatrolScanTurn.Narrative_B:
                        if (narrativeTimeline_B != null)
                        {
                            startNarration(narrativeTimeline_B, currentWaypointIndex);
                            return currentPos;
                        }
                        else
                        {
                            currentGesture = PatrolScanTurn.None;
                        }
                        break;
                    case PatrolScanTurn.Narrative_C:
                        if (narrativeTimeline_C != null)
                        {
                            startNarration(narrativeTimeline_C, currentWaypointIndex);
                            return currentPos;
                        }
                        else
                        {
                            currentGesture = PatrolScanTurn.None;
                        }
                        break;
                }
            }
        }

        // Randomly mode returns -1 when no waypoint is reachable; the ref index is then left
        // unchanged and the marker is returned.
        int newWaypointIndex = getNextWPIndex(currentWaypointIndex, activeWaypointMode);

        if (newWaypointIndex != -1)
        {
            currentWaypointIndex = newWaypointIndex;
        }
        else
        {
            return new Vector3(0, 1000, 0);
        }

        // Restores a repeatable narration's entry only after the index has moved on, so it does
        // not fire again right after ending but plays on a later visit.
        if (turnCount > 0 && cachedIndex != -1 && cachedIndex != currentWaypointIndex)
        {
            patrolScanTurns[cachedIndex] = cachedGesture;
            cachedIndex = -1;
        }

        return wp[currentWaypointIndex];
    }

    /// <summary>
    /// Tries waypoints nearest first, skipping the current index. For each one it tests the lane
    /// through cornerXPos (along X, then Z) and then through cornerZPos. It returns the corner as
    /// the next point but sets the index to the waypoint, so checkWaypointArrival still measures
    /// against the waypoint.
    /// </summary>
    public Vector3 findNearestWaypoint(Vector3 currentPos, ref int currentWaypointIndex)
    {
        // An armed start waypoint wins only when currentPos already overlaps it; otherwise the
        // normal search runs and the flag stays consumed.
        if (!consumedInitialWaypoint)
        {
            consumedInitialWaypoint = true;

            if (NPCProcedures.checkPointOverlay(currentPos, wp[initialWaypointIndex]) == true)
            {
                currentWaypointIndex = initialWaypointIndex;
                return wp[initialWaypointIndex];
            }
        }

        // Squared distances keep the same order as true distances without a square root.
        for (int i = 0; i < waypointsCount; i++)
        {
            distances[i] = (wp[i] - currentPos).sqrMagnitude;
        }

        int[] sortedWaypointIndices = sortWaypointDistances();

        for (int i = 0; i < waypointsCount; i++)
        {
            if (sortedWaypointIndices[i] != currentWaypointIndex)
            {
                // Example: from (0,0,0) to a waypoint at (5,0,3), cornerXPos is (5,0,0) and
                // cornerZPos is (0,0,3).
                cornerXPos.x = wp[sortedWaypointIndices[i]].x;
                cornerXPos.z = currentPos.z;
                cornerZPos.x = currentPos.x;
                cornerZPos.z = wp[sortedWaypointIndices[i]].z;

                if (!NPCProcedures.checkLaneCollision(currentPos, cornerXPos, wp[sortedWaypointIndices[i]], LaneCorner.XCorner, obstaclesLayer))
                {
                    currentWaypointIndex = sortedWaypointIndices[i];

                    if (debug)
                    {
                        Debug.Log(sortedWaypointIndices[i] + " " + wp[sortedWaypointIndices[i]] + " C " + currentPos + " X " + cornerXPos);
                    }
                    // When checkPointOverlay finds the corner at currentPos, the waypoint lies on
                    // a straight axis line and is returned directly. For a waypoint at (0,0,4)
                    // seen from the origin, cornerXPos is the origin itself.
                    if (NPCProcedures.checkPointOverlay(cornerXPos, currentPos) == true)
                    {
                        return wp[sortedWaypointIndices[i]];
                    }
                    return cornerXPos;
                }

                if (!NPCProcedures.checkLaneCollision(currentPos, cornerZPos, wp[sortedWaypointIndices[i]], LaneCorner.ZCorner, obstaclesLayer))
                {
                    currentWaypointIndex = sortedWaypointIndices[i];

                    if (debug)
                    {
                        Debug.Log(sortedWaypointIndices[i] + " " + wp[sortedWaypointIndices[i]] + " C " + currentPos + " Z " + cornerZPos);
                    }
                    if (NPCProcedures.checkPointOverlay(cornerZPos, currentPos) == true)
                    {
                        return wp[sortedWaypointIndices[i]];
                    }
                    return cornerZPos;
                }
            }
        }

        // No candidate had a free lane.
        return new Vector3(0, 1000, 0);
    }

    /// <summary>
    /// A negative index means no waypoint has been assigned yet. Otherwise the position is compared
    /// with the cached waypoint, passing 0.1 as the margin.
    /// </summary>
    public bool checkWaypointArrival(Vector3 currentPos, int currentWaypointIndex)
    {
        if (currentWaypointIndex < 0)
        {
            return false;
        }
        return NPCProcedures.checkDestinationtArrival(currentPos, wp[currentWaypointIndex], 0.1f);
    }

    // === HELPER =====================================================
    int chooseRandomIndexInReach(int currentIndex)
    {
        // Marks as reachable every other waypoint that shares an exact x or z coordinate with the
        // current one and is not blocked, then picks one of them evenly.
        int reachCount = 0;

        for (int i = 0; i < waypointsCount; i++)
        {
            if (i == currentIndex)
            {
                wpReach[i] = false;
            }
            else if (wp[i].x == wp[currentIndex].x | wp[i].z == wp[currentIndex].z)
            {
                // Only waypoints on exactly the same x or z line reach this check, because float
                // equality is exact; the straight line between them must also be clear on
                // obstaclesLayer.
                wpReach[i] = !NPCProcedures.checkLineCollosion(wp[currentIndex], wp[i], obstaclesLayer);
                if (wpReach[i])
                {
                    reachCount++;
                }
            }
            else
            {
                wpReach[i] = false;
            }
        }

        if (reachCount > 0)
        {
            // Splits 0..1 into reachCount equal slices and returns the reachable waypoint whose
            // slice holds the random value. Example: with 3 reachable and random 0.5, i = 2 is the
            // first with 0.667 > 0.5, so the second reachable index in array order is chosen.
            float decreasingArea = 1.0f / reachCount;
            float random = UnityEngine.Random.value;

            for (int i = 1; i <= reachCount; i++)
            {
                if (decreasingArea * i > random)
                {
                    int counter = 0;

                    // Counts reachable entries in index order to find the i-th one.
                    for (int j = 0; j < waypointsCount; j++)
                    {
                        if (wpReach[j])
                        {
                            counter++;
                            if (counter == i)
                            {
                                return j;
                            }
                        }
                    }
                }
            }
        }

        // No reachable waypoint, or no slice matched.
        return -1;
    }

    /// <summary>
    /// Bubble sort of indices by distance, ascending. Swapping only on strictly greater keeps equal
    /// distances in index order. Example: distances {4, 1, 9} give {1, 0, 2}.
    /// </summary>
    int[] sortWaypointDistances()
    {
        int[] sortedWaypointIndicesArray = new int[waypointsCount];

        for (int distanceArrayPosition = 0; distanceArrayPosition < waypointsCount; distanceArrayPosition++)
        {
            sortedWaypointIndicesArray[distanceArrayPosition] = distanceArrayPosition;
        }

        bool sorted;

        do
        {
            sorted = true;

            for (int comparePosition = 0; comparePosition < (sortedWaypointIndicesArray.Length - 1); comparePosition++)
            {
                int compareValue = sortedWaypointIndicesArray[comparePosition];
                int compareValueNext = sortedWaypointIndicesArray[comparePosition + 1];

                if (distances[compareValue] > distances[compareValueNext])
                {
                    int sortPlaceholder = sortedWaypointIndicesArray[comparePosition];
                    sortedWaypointIndicesArray[comparePosition] = sortedWaypointIndicesArray[comparePosition + 1];
                    sortedWaypointIndicesArray[comparePosition + 1] = sortPlaceholder;
                    sorted = false;
                }
            }

        } while (!sorted);

        return sortedWaypointIndicesArray;
    }

    /// <summary>
    /// Returns the next index for the mode and changes waypointDirection when PingPong bounces. A
    /// mode without a case, such as None, returns the index unchanged.
    /// </summary>
    int getNextWPIndex(int currentWaypointIndex, WaypointMode currentMode)
    {
        switch (currentMode)
        {
            case WaypointMode.Loop:
                switch (waypointDirection)
                {
                    case WaypointDirection.HigherNumber:
                        currentWaypointIndex++;
                        // Loop wraps: with 4 waypoints, 3 goes to 0 in HigherNumber, and 0 goes to
                        // 3 in LowerNumber.
                        if (currentWaypointIndex >= waypointsCount)
                        {
                            currentWaypointIndex = 0;
                        }
                        break;
                    case WaypointDirection.LowerNumber:
                        currentWaypointIndex--;
                        if (currentWaypointIndex < 0)
                        {
                            currentWaypointIndex = (waypointsCount - 1);
                        }
                        break;
                }
                break;
            case WaypointMode.PingPong:
                switch (waypointDirection)
                {
                    case WaypointDirection.HigherNumber:
                        currentWaypointIndex++;
                        if (currentWaypointIndex >= waypointsCount)
                        {
                            waypointDirection = WaypointDirection.LowerNumber;
                            // Bounces back from past the end: with 4 waypoints, 3 steps to 4, then
                            // lands on 2 in LowerNumber.
                            currentWaypointIndex = (currentWaypointIndex - 2);
                        }
                        break;
                    case WaypointDirection.LowerNumber:
                        currentWaypointIndex--;
                        if (currentWaypointIndex < 0)
                        {
                            waypointDirection = WaypointDirection.HigherNumber;
                            // At the low end, 0 steps to -1, then lands on 1 in HigherNumber.
                            currentWaypointIndex = (currentWaypointIndex + 2);
                        }
                        break;
                }
                break;
            case WaypointMode.Randomly:
                // May return -1 when nothing is reachable.
                currentWaypointIndex = chooseRandomIndexInReach(currentWaypointIndex);
                break;
        }

        return currentWaypointIndex;
    }

    /// <summary>
    /// Turns a waypoint entry into the gesture that actually runs and starts its first leg. In
    /// LowerNumber the six left/right entries are mirrored; axis entries are then resolved from the
    /// turret heading.
    /// </summary>
    void startScanTurn(PatrolScanTurn scanTurn)
    {
        if (waypointDirection == WaypointDirection.HigherNumber)
        {
            currentGesture = scanTurn;
        }
        else
        {
            switch (scanTurn)
            {
                case PatrolScanTurn.LeftGo:
                    currentGesture = PatrolScanTurn.RightGo;
                    break;
                case PatrolScanTurn.LeftStop:
                    currentGesture = PatrolScanTurn.RightStop;
                    break;
                case PatrolScanTurn.LeftRight:
                    currentGesture = PatrolScanTurn.RightLeft;
                    break;
                case PatrolScanTurn.RightGo:
                    currentGesture = PatrolScanTurn.LeftGo;
                    break;
                case PatrolScanTurn.RightStop:
                    currentGesture = PatrolScanTurn.LeftStop;
                    break;
                case PatrolScanTurn.RightLeft:
                    currentGesture = PatrolScanTurn.LeftRight;
                    break;
            }
        }

        // Axis entries only choose which side to turn via getRotationToAlign; the sweep is still
        // scanTurnAngle, not the exact angle to the axis. XAxis and ZAxis become two-way sweeps
        // and the rest one-way. Any result other than Clock or Counterclock marks the gesture Next
        // without rotating.
        if (scanTurn == PatrolScanTurn.ZPos || scanTurn == PatrolScanTurn.XPos || scanTurn == PatrolScanTurn.ZNeg || scanTurn == PatrolScanTurn.XNeg || scanTurn == PatrolScanTurn.ZAxis || scanTurn == PatrolScanTurn.XAxis)
        {
            GridDirection axisDirection;
            switch (scanTurn)
            {
                case PatrolScanTurn.ZPos:
                    axisDirection = GridDirection.ZPositiv;
                    break;
                case PatrolScanTurn.XPos:
                    axisDirection = GridDirection.XPositiv;
                    break;
                case PatrolScanTurn.ZNeg:
                    axisDirection = GridDirection.ZNegativ;
                    break;
                case PatrolScanTurn.XNeg:
                    axisDirection = GridDirection.XNegativ;
                    break;
                case PatrolScanTurn.XAxis:
                    axisDirection = GridDirection.XPositiv;
                    break;
                case PatrolScanTurn.ZAxis:
                    axisDirection = GridDirection.ZPositiv;
                    break;
                default:
                    axisDirection = GridDirection.None;
                    break;
            }

            RotationDirection alignRotationDirection = NPCProcedures.getRotationToAlign(strategicData.turretHeading, axisDirection);

            switch (alignRotationDirection)
            {
                case RotationDirection.Clock:
                    if (scanTurn == PatrolScanTurn.XAxis || scanTurn == PatrolScanTurn.ZAxis)
                    {
                        currentGesture = PatrolScanTurn.RightLeft;
                    }
                    else
                    {
                        currentGesture = PatrolScanTurn.RightStop;
                    }
                    break;
                case RotationDirection.Counterclock:
                    if (scanTurn == PatrolScanTurn.XAxis || scanTurn == PatrolScanTurn.ZAxis)
                    {
                        currentGesture = PatrolScanTurn.LeftRight;
                    }
                    else
                    {
                        currentGesture = PatrolScanTurn.LeftStop;
                    }
                    break;
                default:
                    currentGesture = PatrolScanTurn.Next;
                    break;
            }
        }

        // Every left variant starts with -scanTurnAngle labelled LeftGo, and every right variant
        // with +scanTurnAngle labelled RightGo. Next starts nothing.
        switch (currentGesture)
        {
            case PatrolScanTurn.LeftGo:
            case PatrolScanTurn.LeftStop:
            case PatrolScanTurn.LeftRight:
                rotate(-scanTurnAngle, scanTurnSpeed, PatrolScanTurn.LeftGo);
                break;
            case PatrolScanTurn.RightGo:
            case PatrolScanTurn.RightStop:
            case PatrolScanTurn.RightLeft:
                rotate(scanTurnAngle, scanTurnSpeed, PatrolScanTurn.RightGo);
                break;
        }
    }

    /// <summary>
    /// Called by iTween at the end of each leg. It picks the next leg from currentGesture and
    /// currentTurn until the gesture is back at its start heading, then marks it Next.
    /// </summary>
    void finishScanTurn()
    {
        // Go and Stop gestures both go out and back: for LeftStop at 60 degrees the gesture turns
        // to -60, back to 0, and is then marked Next. They differ only in whether getNextWaypoint
        // holds the enemy meanwhile.
        switch (currentGesture)
        {
            case PatrolScanTurn.LeftGo:
            case PatrolScanTurn.LeftStop:
                if (currentTurn == PatrolScanTurn.LeftGo)
                {
                    rotate(scanTurnAngle, scanTurnSpeed, PatrolScanTurn.RightGo);
                }
                else
                {
                    currentGesture = PatrolScanTurn.Next;
                }
                break;
            case PatrolScanTurn.RightGo:
            case PatrolScanTurn.RightStop:
                if (currentTurn == PatrolScanTurn.RightGo)
                {
                    rotate(-scanTurnAngle, scanTurnSpeed, PatrolScanTurn.LeftGo);
                }
                else
                {
                    currentGesture = PatrolScanTurn.Next;
                }
                break;
            // Two-way sweep: 0 to -60 (LeftGo), back to 0 (RightGo), on to +60 (RightStop), back
            // to 0 (LeftStop), then Next.
            case PatrolScanTurn.LeftRight:
                if (currentTurn == PatrolScanTurn.LeftGo)
                {
                    rotate(scanTurnAngle, scanTurnSpeed, PatrolScanTurn.RightGo);
                }
                else if (currentTurn == PatrolScanTurn.RightGo)
                {
                    rotate(scanTurnAngle, scanTurnSpeed, PatrolScanTurn.RightStop);
                }
                else if (currentTurn == PatrolScanTurn.RightStop)
                {
                    rotate(-scanTurnAngle, scanTurnSpeed, PatrolScanTurn.LeftStop);
                }
                else
                {
                    currentGesture = PatrolScanTurn.Next;
                }
                break;
            // Mirror of LeftRight: +60, 0, -60, 0, then Next.
            case PatrolScanTurn.RightLeft:
                if (currentTurn == PatrolScanTurn.RightGo)
                {
                    rotate(-scanTurnAngle, scanTurnSpeed, PatrolScanTurn.LeftGo);
                }
                else if (currentTurn == PatrolScanTurn.LeftGo)
                {
                    rotate(-scanTurnAngle, scanTurnSpeed, PatrolScanTurn.LeftStop);
                }
                else if (currentTurn == PatrolScanTurn.LeftStop)
                {
                    rotate(scanTurnAngle, scanTurnSpeed, PatrolScanTurn.RightStop);
                }
                else
                {
                    currentGesture = PatrolScanTurn.Next;
                }
                break;
        }
    }

    /// <summary>
    /// Records the leg label before starting so finishScanTurn knows which leg ended. RotateBy
    /// turns relative to the current rotation about y; for example, 60 degrees becomes 0.1667 turns
    /// over scanTurnSpeed seconds.
    /// </summary>
    void rotate(float rotationAngle, float rotationSpeed, PatrolScanTurn turn)
    {
        currentTurn = turn;
        // The table is reused between legs, so it is cleared before being refilled.
        rotationHT.Clear();
        rotationHT.Add("y", rotationAngle / 360.0f);
        rotationHT.Add("time", rotationSpeed);
        rotationHT.Add("easetype", rotationEase);
        rotationHT.Add("oncomplete", rotationDone);
        rotationHT.Add("oncompletetarget", base.gameObject);
        iTween.RotateBy(gesture_move, rotationHT);
    }

    /// <summary>
    /// Hands the enemy to a narrative timeline at the given waypoint.
    /// </summary>
    void startNarration(NarrativeTimeline timeline, int currentWaypointIndex)
    {
        strategicData.mode = EnemyMode.Narrated;
        waypointControl.reset();

        // Repeatable timelines keep the entry so getNextWaypoint can restore it after patrol
        // leaves this index; play-once entries are not restored.
        if (!timeline.playOnlyOnce)
        {
            cachedIndex = currentWaypointIndex;
            cachedGesture = patrolScanTurns[currentWaypointIndex];
        }

        // Blanking the entry means the next getNextWaypoint call here advances instead of
        // replaying. Arming the start waypoint lets a later findNearestWaypoint call return here
        // if the enemy is on it.
        patrolScanTurns[currentWaypointIndex] = PatrolScanTurn.None;
        initialWaypointIndex = currentWaypointIndex;
        consumedInitialWaypoint = false; 
        timeline.switchOn();
    }

    /// <summary>
    /// Waits coolTime seconds, then invokes the stored callback and clears cooling;
    /// setCooldown(false) or reset can stop it first.
    /// </summary>
    IEnumerator timeCoolDown()
    {
        yield return new WaitForSeconds(coolTime);
        timerCallback();
        cooling = false;
    }
}
