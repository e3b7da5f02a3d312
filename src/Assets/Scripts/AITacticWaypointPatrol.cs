/*
 * Steers an enemy along waypoints supplied by AIHelperWaypoints and reacts to obstacles by
 * escalating over consecutive blocked calls. The first call, or any call after leaveWaypoints,
 * targets the nearest waypoint; later calls advance on arrival. With one blocked beat the enemy
 * turns back, with two it reverses again and heads for the nearest waypoint while setting
 * delayWaypoint, and from three on it returns y=1000 as failure. The attempts counter and state
 * only change inside findDestination, reset and leaveWaypoints.
 */
using UnityEngine;

	public class AITacticWaypointPatrol : IEnemyTactic
	{

private EnemyStrategicData strategicData;
private AIHelperWaypoints waypointHelper;
private int currentWaypointIndex;
private int attempts;
/// <summary>
/// Free means no waypoint is being followed yet. Arrived is set and replaced by SetOnTarget within
/// the same call.
/// </summary>
private WaypointState state = WaypointState.Free;

private bool debug = false;

private enum WaypointState
{
    Arrived,
    SetOnTarget,
    Free
}

public AITacticWaypointPatrol(EnemyPatternHeart heartControl)
{
    strategicData = heartControl.strategicData;
    waypointHelper = heartControl.waypointHelper;
    // The helper receives this tactic before its initialWaypointIndex is read.
    waypointHelper.setUp(heartControl, this);
    currentWaypointIndex = waypointHelper.initialWaypointIndex;
}

public void reset()
{
    currentWaypointIndex = waypointHelper.initialWaypointIndex;
    state = WaypointState.Free;
    attempts = 0;
    waypointHelper.reset();
}

public void setCoolDownToPatrol(bool active, GenericCallback callback)
{
    waypointHelper.setCooldown(active, callback);
}

public Vector3 findDestination(Vector3 targetPos, Vector3 enemyPos, TacticalMode tacticalMode)
{
    // Blocked beats raise attempts unless Common.grappleGap is set, a clear beat resets it to 0,
    // and a blocked beat with grappleGap leaves it unchanged.
    if (strategicData.baseHitObstacle & !Common.grappleGap)
    {
        attempts++;
        if (debug) Debug.Log("Increse Attempts because of Obstacle " + attempts);
    }
    else if (!strategicData.baseHitObstacle)
    {
        attempts = 0;
        if (debug) Debug.Log("NO Obstacle " + attempts);
    }
    if (state == WaypointState.SetOnTarget)
    {
        // Arrival only counts on an unblocked beat.
        if (attempts == 0 && waypointHelper.checkWaypointArrival(enemyPos, currentWaypointIndex))
        {
            if (debug) Debug.Log("ARRIVED " + currentWaypointIndex);
            state = WaypointState.Arrived;
        }
        if (state == WaypointState.Arrived)
        {
            if (debug) Debug.Log("NEXT");
            state = WaypointState.SetOnTarget;
            return waypointHelper.getNextWaypoint(enemyPos, ref currentWaypointIndex);
        }
        switch (attempts)
        {
            case 0:
                if (debug) Debug.Log("GOTO " + currentWaypointIndex);
                return waypointHelper.getWaypoint(currentWaypointIndex);
            // Second case: reverse and aim at the waypoint behind. If that waypoint lies on the
            // enemy's own position, the helper is asked again with the extra flag.
            case 1:
                if (debug) Debug.Log("TURN");
                waypointHelper.invertWaypointDirection();
                Vector3 lastWalkingWaypoint = waypointHelper.getNextWaypoint(enemyPos, ref currentWaypointIndex);
                if (NPCProcedures.checkPointOverlay(lastWalkingWaypoint, enemyPos))
                {
                    if (debug) Debug.Log("TURN ON WP " + currentWaypointIndex);
                    return waypointHelper.getNextWaypoint(enemyPos, ref currentWaypointIndex, true);
                }
                else
                {
                    return lastWalkingWaypoint;
                }
            // delayWaypoint tells EnemyControlTactics to start the patrol cooldown, not to mark
            // the enemy lost, if patrol later fails.
            case 2:
                if (debug) Debug.Log("ESCAPE WP");
                waypointHelper.invertWaypointDirection();
                strategicData.delayWaypoint = true;
                return waypointHelper.findNearestWaypoint(enemyPos, ref currentWaypointIndex);

           // Three or more blocked beats in a row give the failure sentinel.
           case 3:
                if (debug) Debug.Log("FAIL WAY");
                return new Vector3(0, 1000, 0);
           default:
                return new Vector3(0, 1000, 0);
        }
    }
    // Reached in Free state: lock onto the nearest waypoint.
    if (debug) Debug.Log("NEAREST");
    state = WaypointState.SetOnTarget;
    return waypointHelper.findNearestWaypoint(enemyPos, ref currentWaypointIndex);
}

/// <summary>
/// The next findDestination call searches for the nearest waypoint again.
/// </summary>
public void leaveWaypoints()
{
    if (debug) Debug.Log("LEAVE");
    state = WaypointState.Free;
}
	}
