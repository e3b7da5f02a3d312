/*
 * Runs the enemy's tactical decision once per heartbeat. Depending on strategicData.mode, it asks
 * the corner-lane, random-move or waypoint-patrol tactic for a destination and writes it to
 * strategicData. Modes are checked in the order Kill, Search, Patrol, Randomly, so a switch to a
 * mode whose block comes later is acted on in the same beat. Failed lookups show up as a y above
 * 100 on the returned vector. The waypoint tactic exists only when the heart has a waypoint
 * helper, and its cooldown calls back into coolDownToPatrol.
 */
using UnityEngine;

	public class EnemyControlTactics : EnemyPatternTactics
	{

private AITacticCornerLanes tacticLanes;
private AITacticRandomMove tacticRandom;
/// <summary>
/// Null without a waypointHelper. The Patrol block still uses it unguarded, because heartBeat turns
/// Patrol into Randomly whenever it is null.
/// </summary>
private AITacticWaypointPatrol tacticsWaypoint;

private bool debug = false;

/// <summary>
/// base.setUp runs first, then the tactics are built from the same heart, and initialize is called
/// last.
/// </summary>
public override void setUp(EnemyPatternHeart heartControl)
{
    base.setUp(heartControl);
    tacticRandom = new AITacticRandomMove(heartControl);
    tacticLanes = new AITacticCornerLanes(heartControl);
    if (heartControl.waypointHelper != null)
    {
        tacticsWaypoint = new AITacticWaypointPatrol(heartControl);
    }
    initialize();
}

/// <summary>
/// Tactic state is cleared before the base class applies the saved data.
/// </summary>
public override void restoreSavedState(EnemySaveData saveData)
{
    //Old tacticLanes and others are overriden by setup
    tacticLanes.reset();
    tacticRandom.reset();
    if (tacticsWaypoint != null)
    {
        tacticsWaypoint.reset();
    }

    base.restoreSavedState(saveData);
}

/// <summary>
/// Passed as the cooldown callback, it puts a trapped or lost enemy back on patrol.
/// </summary>
public void coolDownToPatrol()
{
    strategicData.mode = EnemyMode.Patrol;
    strategicData.enemyTrapped = false;
    if (debug) Debug.Log("COOL DONE");
}

private void clearWaypoints()
{
    if (tacticsWaypoint != null) 
	{
        tacticsWaypoint.reset();
    }
    strategicData.clearTactics = false;
}

/// <summary>
/// Does nothing until strategicData.baseReady is set. Enemy and target positions are flattened to
/// y=0 before being passed to the tactics.
/// </summary>
public override void heartBeat()
{
    if (strategicData.baseReady)
    {
        if (debug) Debug.Log ("BRAIN MODE " + strategicData.mode);
        if (strategicData.clearTactics)
        {
            clearWaypoints();
        }
        if (strategicData.mode == EnemyMode.Patrol && tacticsWaypoint == null)
        {
            strategicData.mode = EnemyMode.Randomly;
        }
        Vector3 enemyPos = new Vector3(strategicData.baseDestX, 0, strategicData.baseDestZ);
        Vector3 targetPos = new Vector3(Common.clarkDestX, 0, Common.clarkDestZ);
        Vector3 returnedMoveVector = enemyPos;
        if (strategicData.mode == EnemyMode.Kill)
        {
            // If no lane scores high enough, Kill falls through to Search in the same beat.
            returnedMoveVector = tacticLanes.findDestination(targetPos, enemyPos, TacticalMode.Attack);
            if (returnedMoveVector.y > 100)
            {
                strategicData.mode = EnemyMode.Search;
                if (debug) Debug.Log("MODE-T KILL TO SEARCH");
            }
        }
        if (strategicData.mode == EnemyMode.Search)
        {
            // A passing lane gives Kill for the next beat; otherwise the newest reachable trace
            // point is chased.
            returnedMoveVector = tacticLanes.checkTargetReach(enemyPos, targetPos);
            if (returnedMoveVector.y < 100)
            {
                strategicData.mode = EnemyMode.Kill;
                if (debug) Debug.Log("MODE-T SEARCH TO KILL");
            }
            else
            {
                Vector3 tracePoint = tacticLanes.findTracePoint(figure_trans.position);
                if (tracePoint.y < 100)
                {
                    returnedMoveVector = tacticLanes.findDestination(tracePoint, enemyPos, currentTacticalMode);
                }
                else 
				{
                    // No reachable trace either: the enemy is marked trapped and wanders randomly,
                    // and the waypoint cooldown is started when patrolling is possible.
                    strategicData.enemyTrapped = true;
                    strategicData.mode = EnemyMode.Randomly;
                    if (debug) Debug.Log("MODE-T SEARCH TO TRAP-RANDOM");
                    if (tacticsWaypoint != null)
                    {
                        tacticsWaypoint.setCoolDownToPatrol(true, coolDownToPatrol);
                    }
                }
            }
        }
        if (strategicData.mode == EnemyMode.Patrol)
        {
            if (strategicData.enemyTrapped)
            {
                // A trapped enemy on patrol keeps checking for a direct lane and leaves the
                // waypoints as soon as one opens.
                returnedMoveVector = tacticLanes.checkTargetReach(enemyPos, targetPos);
            }
            if (strategicData.enemyTrapped && returnedMoveVector.y < 100)
            {
                strategicData.enemyTrapped = false;
                tacticsWaypoint.leaveWaypoints();
                strategicData.mode = EnemyMode.Kill;
                if (debug) Debug.Log("MODE-T TRAP-PATROL TO KILL");
            }
            else
            {
                returnedMoveVector = tacticsWaypoint.findDestination(targetPos, figure_trans.position, currentTacticalMode);
                if (returnedMoveVector.y > 100)
                {
                    // Patrol failure after the escape step starts the cooldown; any other failure
                    // marks the enemy lost, so the Randomly block keeps looking for a waypoint.
                    if (!strategicData.delayWaypoint)
                    {
                        strategicData.enemyLost = true;
                    }
                    else
                    {
                        strategicData.delayWaypoint = false;
                        if (tacticsWaypoint != null)
                        {
                            tacticsWaypoint.setCoolDownToPatrol(true, coolDownToPatrol);
                        }
                    }
                    strategicData.mode = EnemyMode.Randomly;
                    if (debug) Debug.Log("MODE-T LOST-PATROL TO RANDOM");
                    tacticsWaypoint.leaveWaypoints();
                }
            }
        }
        if (strategicData.mode == EnemyMode.Randomly)
        {
            if (strategicData.enemyTrapped)
            {
                returnedMoveVector = tacticLanes.checkTargetReach(enemyPos, targetPos);
                if (returnedMoveVector.y < 100)
                {
                    strategicData.enemyTrapped = false;
                    strategicData.mode = EnemyMode.Kill;
                    if (tacticsWaypoint != null)
                    {
                        // Reaching the target cancels the pending return to patrol.
                        tacticsWaypoint.setCoolDownToPatrol(false, null);
                    }
                    if (debug) Debug.Log("MODE-T TRAP-RANDOM TO KILL");
                }
                else
                {
                    returnedMoveVector = tacticRandom.findDestination(targetPos, enemyPos, currentTacticalMode);
                }
            }
            if (strategicData.enemyLost && tacticsWaypoint != null)
            {
                // A lost enemy returns to Patrol as soon as a waypoint is found; until then it
                // keeps moving randomly.
                returnedMoveVector = tacticsWaypoint.findDestination(targetPos, figure_trans.position, TacticalMode.Randomize);
                if (returnedMoveVector.y < 100)
                {
                    strategicData.enemyLost = false;
                    strategicData.mode = EnemyMode.Patrol;
                    if (debug) Debug.Log("MODE-T LOST-RANDOM TO PATROL");
                }
                else
                {
                    returnedMoveVector = tacticRandom.findDestination(targetPos, enemyPos, currentTacticalMode);
                }
            }
            else
            {
                returnedMoveVector = tacticRandom.findDestination(targetPos, enemyPos, currentTacticalMode);
            }
        }
        // Idle, or an x above 100, writes the enemy's own position back as the destination.
        if (strategicData.mode == EnemyMode.Idle || returnedMoveVector.x > 100)
        {
            returnedMoveVector = enemyPos;
        }
        // These two fields are the only output of a beat.
        strategicData.tacticalDestX = returnedMoveVector.x;
        strategicData.tacticalDestZ = returnedMoveVector.z;
    }
}

	}
