/*
 * Chooses grid destinations for an enemy by scoring two L-shaped routes to a target. In the first,
 * the enemy moves along x to the target's x and then fires along z; in the second, it moves along
 * z and then fires along x. setLanePriorities raycasts each leg through evaluateLane, which can
 * pull a blocked corner back through shortenFlankLane, and findDestination then picks the better
 * corner. checkTargetReach and findTracePoint use checkPassLanes instead to test lanes to the
 * target or to recent trace points. All of these share the two corner fields and report failure as
 * a position with y of 1000, which callers test against 100.
 */
using System;
using UnityEngine;


	public class AITacticCornerLanes : IEnemyTactic
	{


/// <summary>
/// Lane scores: a clear move leg is worth 50 and a clear fire leg 30. A score of -1000 marks a lane
/// blocked within one grid step. findDestination only moves when a score is above CHOICE_MINIMUM.
/// </summary>
private const int CHOICE_IMPOSSIBLE = -1000;
private const int CHOICE_MINIMUM = -1;
private const int CHOICE_INDIFFERENT = 0;
private const int CHOICE_GOOD_MOVE = 50;
private const int CHOICE_GOOD_SHOT = 30;
/// <summary>
/// Not const, because the constructor sets it to 0 for every enemy type except ChessMaster, so only
/// that type gets the axis bonus in setLanePriorities.
/// </summary>
private int CHOICE_CHAINS = 20;
private const int CHOICE_TACTICAL = 20;


/// <summary>
/// Grid spacing in world units, used to score partly blocked lanes and to snap shortened corners
/// onto the grid.
/// </summary>
private const int GRID_INT = 5;
/// <summary>
/// Maximum ray length for calcCloseInDistance.
/// </summary>
private const float INFINITY = 100f;
/// <summary>
/// Every ray in this class starts at this height above the y=0 positions it is given.
/// </summary>
private const float COLLISION_HEIGHT = 0.7f;

private EnemyStrategicData strategicData;

/// <summary>
/// Corner at (target x, tank z), reached by moving along x. setLanePriorities, shortenFlankLane,
/// checkTargetReach and findTracePoint all write it, and findDestination reads it, so its value
/// depends on which of them ran last.
/// </summary>
private Vector3 xAlignedCornerPos = Vector3.zero;
/// <summary>
/// Corner at (tank x, target z), reached by moving along z. It is shared in the same way as the x
/// corner.
/// </summary>
private Vector3 zAlignedCornerPos = Vector3.zero;

/// <summary>
/// Summed lane scores built by setLanePriorities. A value of exactly -1000 means that lane's move
/// leg is ruled out.
/// </summary>
private int priorityAlignX;
private int priorityAlignZ;


/// <summary>
/// True when the tank already shares x or z with the target; findDestination then heads straight
/// for the target.
/// </summary>
private bool alignedWithTarget;



/// <summary>
/// Within this class the move mask is used only by calcCloseInDistance. The two tactics masks serve
/// the flank and fire raycasts.
/// </summary>
private LayerMask layerMoveCollision;
private LayerMask layerTacticsMoveCollision;
private LayerMask layerTacticsFireCollision;

/// <summary>
/// Flank lanes are movement legs tested with the tactics move mask. Fire lanes are shooting legs
/// tested with the fire mask and earn the lower score.
/// </summary>
private enum LaneType
{
    Flank,
    Fire
}

/// <summary>
/// Records which axis separates tank and target more; an equal nonzero distance is recorded as
/// ZAlign.
/// </summary>
private enum LongestLane
{
    Equal,
    XAlign,
    ZAlign
}

private enum TargetAlign
{
    None,
    XCoordinate,
    ZCoordinate
}

/// <summary>
/// Hoverbots get the flying move masks, while the fire mask is the same for every type.
/// </summary>
public AITacticCornerLanes(EnemyPatternHeart heartControl)
{
    strategicData = heartControl.strategicData;
    if (heartControl.enemyType != EnemyType.ChessMaster)
    {
        CHOICE_CHAINS = 0;
    }
    if (heartControl.enemyType == EnemyType.Hoverbot)
    {
        layerMoveCollision = Common.layerEnemyFlyingCollision;
        layerTacticsMoveCollision = Common.layerTacticsFlyingCollision;
        layerTacticsFireCollision = Common.layerTacticsFireCollision;
    }
    else
    {
        layerMoveCollision = Common.layerEnemyMoveCollision;
        layerTacticsMoveCollision = Common.layerTacticsMoveCollision;
        layerTacticsFireCollision = Common.layerTacticsFireCollision;
    }
}

/// <summary>
/// Clears the shared corners, scores and alignment flag so that no stale lane survives a restore.
/// </summary>
public void reset()
{
    xAlignedCornerPos = Vector3.zero;
    zAlignedCornerPos = Vector3.zero;
    priorityAlignX = 0;
    priorityAlignZ = 0;
    alignedWithTarget = false;
}

/// <summary>
/// Returns the winning corner, the target itself when already aligned, or (0, 1000, 0) when neither
/// score is at least 0. Example: x lane 50+30=80 against z lane 2+30=32 picks the x corner; equal
/// scores are broken at random. If the tank shares x with the target and the z flank is blocked
/// within 5 units, both scores are -1000 and the sentinel comes back.
/// </summary>
public Vector3 findDestination(Vector3 targetPos, Vector3 tankPos, TacticalMode tacticalMode)
{
    Vector3 movePos = new Vector3(0, 1000f, 0);
    setLanePriorities(targetPos, tankPos, tacticalMode);
    if (priorityAlignX > CHOICE_MINIMUM | priorityAlignZ > CHOICE_MINIMUM)
    {
        if (alignedWithTarget)
        {
            movePos = targetPos;
        }
        else if (priorityAlignX == CHOICE_IMPOSSIBLE)
        {
            movePos = zAlignedCornerPos;
        }
        else if (priorityAlignZ == CHOICE_IMPOSSIBLE)
        {
            movePos = xAlignedCornerPos;
        }
        else if (priorityAlignX > priorityAlignZ)
        {
            movePos = xAlignedCornerPos;
        }
        else if (priorityAlignZ > priorityAlignX)
        {
            movePos = zAlignedCornerPos;
        }
        else
        {
            if (UnityEngine.Random.value > 0.5f)
            {
                movePos = xAlignedCornerPos;
            }
            else
            {
                movePos = zAlignedCornerPos;
            }
        }
    }

    return movePos;
}

/// <summary>
/// Tests the x corner first, then the z corner. Each needs a clear move leg (or none at all) and a
/// clear fire leg to the target. Returns the first corner that passes, or y=1000 if neither does;
/// the caller switches to Kill on a y below 100. The corner fields tested are overwritten as a side
/// effect.
/// </summary>
public Vector3 checkTargetReach(Vector3 tankPos, Vector3 targetPos)
{
    Vector3 reachPos = new Vector3(0, 1000f, 0);
    //Erste Prüfung vertikale Gerade zur Hoehenachse des Ziels
    xAlignedCornerPos = new Vector3(targetPos.x, 0, tankPos.z);
    if (checkPassLanes(tankPos, xAlignedCornerPos, targetPos, LaneCorner.XCorner))
    {
        reachPos = xAlignedCornerPos;
    }
    else
    {
        //Zweite Prüfung horizontale Gerade zur Breitenachse des Ziels
        zAlignedCornerPos = new Vector3(tankPos.x, 0, targetPos.z);
        if (checkPassLanes(tankPos, zAlignedCornerPos, targetPos, LaneCorner.ZCorner))
        {
            reachPos = zAlignedCornerPos;
        }
    }
    return reachPos;
}

/// <summary>
/// Walks the ring buffer of recent target traces from newest to oldest and returns the first point
/// reachable by an x or z corner lane, with y=0. At most tracePoolSize entries are tried. With a
/// pool of 8 and traceIndex 3, the order is slots 2, 1, 0, 7, 6, 5, 4, 3.
/// </summary>
public Vector3 findTracePoint(Vector3 tankPos)
{
    Vector3 tracePos = new Vector3(0, 1000f, 0);
    Vector3 actualFigureTrace = new Vector3(0, 0, 0);
    bool foundTrace = false;
    bool exitLoop = false;
    sbyte counterExit = 0;
    int arrayIndex = (int)strategicData.traceIndex - 1;
    //Falls der Wert Null ist, wird auf den Maximalwert gesetzt, um bei Array Value Null beginnen
    if (arrayIndex < 0)
    {
        arrayIndex = strategicData.tracePoolSize - 1;
    }
    do
    {
        actualFigureTrace.x = strategicData.sensorTracePool[arrayIndex].x;
        actualFigureTrace.z = strategicData.sensorTracePool[arrayIndex].z;
        arrayIndex--;
        //Falls der Wert im negativen Bereich geht, wird auf den Maximalwert gesetzt.
        //Dies ist erst hier geschehen, da sonst ein Array Overflow Exception im logischen Test entsteht.
        if (arrayIndex < 0)
        {
            arrayIndex = strategicData.tracePoolSize - 1;
        }
        //Erste Prüfung vertikale Gerade zur Hoehenachse des Ziels
        xAlignedCornerPos = new Vector3(actualFigureTrace.x, 0, tankPos.z);
        if (checkPassLanes(tankPos, xAlignedCornerPos, actualFigureTrace, LaneCorner.XCorner))
        {
            exitLoop = true;
            foundTrace = true;
        }
        else
        {
            //Zweite Prüfung horizontale Gerade zur Breitenachse des Ziels
            zAlignedCornerPos = new Vector3(tankPos.x, 0, actualFigureTrace.z);
            if (checkPassLanes(tankPos, zAlignedCornerPos, actualFigureTrace, LaneCorner.ZCorner))
            {
                exitLoop = true;
                foundTrace = true;
            }
        }
        counterExit++;
        //Die Tracking-Liste ist zuende gelaufen und damit auch die Versuche.
        //Die Schleife wird beendet ohne eine Position gefunden zu haben.
        if (counterExit == strategicData.tracePoolSize)
        {
            exitLoop = true;
        }
    } while (!exitLoop);
    if (foundTrace)
    {
        tracePos.x = actualFigureTrace.x;
        tracePos.y = 0f;
        tracePos.z = actualFigureTrace.z;
        // A trace lying on the tank's own x and z gives nothing to move to, so it is reported as
        // not found.
        if (actualFigureTrace.x == tankPos.x && actualFigureTrace.z == tankPos.z)
        {
            tracePos.y = 1000f;
        }
    }
    return tracePos;
    //Wenn keine Postion gefunden wurde, so ist im tracePos.y der Binärschalter auf highwert,
    //der üblicherweise auf den impossibleHeight-Wert von 100 abgefragt wird.
    //Dies passiert genauso beim hier vorhandenen Test der Übergabeposition als einziger Wert.
    //Der auszulesende Wert ist der y-Wert, in x-/z-Richtung können sonst noch echte Positionswerte
    //für die entsprechende 'darüber'-Berechnung drin liegen.
}

/// <summary>
/// Rebuilds both corners and scores from scratch. Each lane gets its flank score, then a fire score
/// only if the flank was not ruled out, then bonuses. A blocked fire leg adds -1000 to a positive
/// flank score, for example 50 - 1000 = -950, which lowers the lane without marking it impossible.
/// </summary>
private void setLanePriorities(Vector3 targetPos, Vector3 tankPos, TacticalMode tacticalMode)
{
    priorityAlignX = 0;
    priorityAlignZ = 0;
    alignedWithTarget = false;
    xAlignedCornerPos.x = targetPos.x;
    xAlignedCornerPos.z = tankPos.z;
    if (targetPos.x != tankPos.x)
    {
        priorityAlignX += evaluateLane(tankPos, xAlignedCornerPos, LaneType.Flank);
    }
    else
    {
        // Same x means no x move is needed, so this lane is ruled out and the target counts as
        // aligned.
        priorityAlignX = CHOICE_IMPOSSIBLE;
        alignedWithTarget = true;
    }
    if (!alignedWithTarget && priorityAlignX > CHOICE_IMPOSSIBLE)
    {
        // The fire leg starts at the corner, which shortenFlankLane may already have moved, and
        // runs along z to the target's row.
        Vector3 endPoint = new Vector3(xAlignedCornerPos.x, 0, targetPos.z);
        priorityAlignX += evaluateLane(xAlignedCornerPos, endPoint, LaneType.Fire);
    }
    zAlignedCornerPos.x = tankPos.x;
    zAlignedCornerPos.z = targetPos.z;
    if (targetPos.z != tankPos.z)
    {
        priorityAlignZ += evaluateLane(tankPos, zAlignedCornerPos, LaneType.Flank);
    }
    else
    {
        priorityAlignZ = CHOICE_IMPOSSIBLE;
        alignedWithTarget = true;
    }
    if (!alignedWithTarget && priorityAlignZ > CHOICE_IMPOSSIBLE)
    {
        // Fire leg from the possibly shortened z corner along x to the target's column.
        Vector3 endPoint = new Vector3(targetPos.x, 0, zAlignedCornerPos.z);
        priorityAlignZ += evaluateLane(zAlignedCornerPos, endPoint, LaneType.Fire);
    }
    // Bonuses apply only when neither axis is shared with the target.
    if (!alignedWithTarget)
    {
        float distanceX = Mathf.Abs(targetPos.x - tankPos.x);
        float distanceZ = Mathf.Abs(targetPos.z - tankPos.z);
        LongestLane longestLane = LongestLane.Equal;
        if (distanceX > distanceZ && distanceX != 0)
        {
            longestLane = LongestLane.XAlign;
        }
        else if (distanceZ != 0)
        {
            longestLane = LongestLane.ZAlign;
        }
        // ChessMaster enemies get CHOICE_CHAINS on the lane along their base axis; for other types
        // it adds 0.
        if (priorityAlignX > CHOICE_IMPOSSIBLE)
        {
            if (strategicData.baseAxis == GridAxis.ParallelX)
            {
                priorityAlignX += CHOICE_CHAINS;
            }
            // & binds tighter than |, so this reads (Attack and z is longer) or (Approach and x is
            // longer). In Attack the x lane covers the short distance first and fires along the
            // long one; in Approach it covers the long distance first. Example: tank at (0,0),
            // target at (10,30) in Attack gives the x lane +20.
            if (tacticalMode == TacticalMode.Attack & longestLane == LongestLane.ZAlign | tacticalMode == TacticalMode.Approach & longestLane == LongestLane.XAlign)
            {
                priorityAlignX += CHOICE_TACTICAL;
            }
        }
        if (priorityAlignZ > CHOICE_IMPOSSIBLE)
        {
            if (strategicData.baseAxis == GridAxis.ParallelZ)
            {
                priorityAlignZ += CHOICE_CHAINS;
            }
            if (tacticalMode == TacticalMode.Attack & longestLane == LongestLane.XAlign | tacticalMode == TacticalMode.Approach & longestLane == LongestLane.ZAlign)
            {
                priorityAlignZ += CHOICE_TACTICAL;
            }
        }
    }
}

/// <summary>
/// Distance from the tank, at collision height, to the first move obstacle on the line toward the
/// target, looking at most 100 units ahead.
/// </summary>
private float calcCloseInDistance(Vector3 tankPos, Vector3 targetPos)
{
    Vector3 start = new Vector3(tankPos.x, COLLISION_HEIGHT, tankPos.z);
    Vector3 end = targetPos - tankPos;
    Ray ray = new Ray(start, end);
    RaycastHit hit;
    Physics.Raycast(ray, out hit, INFINITY, layerMoveCollision);
    return (hit.point - start).magnitude;
}

/// <summary>
/// Scores one leg. Nothing on the mask within the leg's length gives the full value, and an
/// obstacle closer than one grid step gives -1000. Otherwise the score is the hit distance in grid
/// steps, rounded by Convert.ToInt32: a hit at 12 units gives 12/5 = 2.4, so 2. Flank hits also
/// pull the corner back before the obstacle.
/// </summary>
private int evaluateLane(Vector3 startPoint, Vector3 endPoint, LaneType laneType)
{
    int opinion = 0;
    LayerMask cMask;
    int val;
    switch (laneType)
    {
        case AITacticCornerLanes.LaneType.Flank:
            cMask = layerTacticsMoveCollision;
            val = CHOICE_GOOD_MOVE;
            break;
        case AITacticCornerLanes.LaneType.Fire:
            cMask = layerTacticsFireCollision;
            val = CHOICE_GOOD_SHOT;
            break;
        default:
            cMask = layerTacticsMoveCollision;
            val = CHOICE_GOOD_MOVE;
            break;
    }
    Vector3 start = new Vector3(startPoint.x, COLLISION_HEIGHT, startPoint.z);
    Vector3 dest = endPoint - startPoint;
    float dist = dest.magnitude;
    Ray ray = new Ray(start, dest);
    RaycastHit hit;
    // The ray is exactly as long as the leg, so obstacles beyond the corner or the target do not
    // count.
    if (!Physics.Raycast(ray, out hit, dist, cMask))
    {
        opinion = val;
    }
    else
    {
        float hitDistance = (hit.point - start).magnitude;
        if (hitDistance < GRID_INT)
        {
            opinion = CHOICE_IMPOSSIBLE;
        }
        else
        {
            opinion = Convert.ToInt32((hitDistance) / GRID_INT);
            if (laneType == AITacticCornerLanes.LaneType.Flank)
            {
                shortenFlankLane(hit.point, dest);
            }
        }
    }
    return opinion;
}

/// <summary>
/// Moves the corner along the lane's axis to the grid line just before the obstacle, as seen from
/// the direction of travel. A zero x direction means a z lane, so the z corner changes; otherwise
/// the x corner does. C# % keeps the dividend's sign, which is why the rounded coordinate's sign is
/// handled separately.
/// </summary>
private void shortenFlankLane(Vector3 interruptionPoint, Vector3 laneDirection)
{
    if (laneDirection.x == 0)
    {
        int interruptionPointZInt = Convert.ToInt32(interruptionPoint.z);
        int modulus = interruptionPointZInt % GRID_INT;
        int newZValue = 0;
        if (interruptionPointZInt >= 0)
        {
            if (laneDirection.z >= 0)
            {
                // Example: moving +z, a hit at 23.4 rounds to 23, and 23 % 5 = 3, giving 20.
                newZValue = interruptionPointZInt - modulus;
            }
            else
            {
                // Moving -z toward a hit at 23 gives 23 + 5 - 3 = 25, on the near side.
                newZValue = interruptionPointZInt + GRID_INT - modulus;
            }
        }
        else
        {
            // For a hit at -23, -23 % 5 = -3: moving -z gives -23 + 3 = -20, and moving +z gives
            // -23 - 5 + 3 = -25, both short of the obstacle.
            if (laneDirection.z <= 0)
            {
                newZValue = interruptionPointZInt - modulus;
            }
            else
            {
                newZValue = interruptionPointZInt - GRID_INT - modulus;
            }
        }
        zAlignedCornerPos = new Vector3(interruptionPoint.x, 0, newZValue);
    }
    else
    {
        // Same snapping along x for an x lane.
        int interruptionPointXInt = Convert.ToInt32(interruptionPoint.x);
        int modulus = interruptionPointXInt % GRID_INT;
        int newXValue = 0;
        if (interruptionPointXInt >= 0)
        {
            if (laneDirection.x >= 0)
            {
                newXValue = interruptionPointXInt - modulus;
            }
            else
            {
                newXValue = interruptionPointXInt + GRID_INT - modulus;
            }
        }
        else
        {
            if (laneDirection.x <= 0)
            {
                newXValue = interruptionPointXInt - modulus;
            }
            else
            {
                newXValue = interruptionPointXInt - GRID_INT - modulus;
            }
        }
        xAlignedCornerPos = new Vector3(newXValue, 0, interruptionPoint.z);
    }
}

/// <summary>
/// True when two conditions hold. The move leg from start to corner must be clear on the tactics
/// move mask, or be skipped because start and end already share the lane's axis. The fire leg from
/// corner to end must be clear on the fire mask.
/// </summary>
private bool checkPassLanes(Vector3 startPos, Vector3 cornerPos, Vector3 endPos, LaneCorner laneCorner)
{
    bool exitCode = false;
    // Sharing x with the end makes the x corner equal the start, so there is no move leg to test.
    if (laneCorner == LaneCorner.XCorner && startPos.x == endPos.x)
    {
        exitCode = true;
    }
    else if (laneCorner == LaneCorner.ZCorner && startPos.z == endPos.z)
    {
        exitCode = true;
    }
    if (!exitCode)
    {
        Vector3 start = new Vector3(startPos.x, COLLISION_HEIGHT, startPos.z);
        Vector3 dest = cornerPos - startPos;
        float dist = dest.magnitude;
        Ray ray = new Ray(start, dest);
        if (!Physics.Raycast(ray, dist, layerTacticsMoveCollision))
        {
            exitCode = true;
        }
    }
    if (exitCode)
    {
        Vector3 start = new Vector3(cornerPos.x, COLLISION_HEIGHT, cornerPos.z);
        Vector3 dest = endPos - cornerPos;
        float dist = dest.magnitude;
        Ray ray = new Ray(start, dest);
        if (Physics.Raycast(ray, dist, layerTacticsFireCollision))
        {
            exitCode = false;
        }
    }
    return exitCode;
}
	}
