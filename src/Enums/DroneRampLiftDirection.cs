/*
 * Lift directions none, up and down, numbered zero to two.
 */
using UnityEngine;


public enum DroneRampLiftDirection
{
    none,
    up,
    down
}
