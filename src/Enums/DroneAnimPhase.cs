/*
 * Three drone animation phases, numbered zero to two in order.
 */
using UnityEngine;


public enum DroneAnimPhase
{
    brokenOnGround,
    brokenLifted,
    repairing
}
