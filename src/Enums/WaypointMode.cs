/*
 * Four values; None is last (3), so the default is Loop (0).
 */
using UnityEngine;


public enum WaypointMode
{
    Loop,
    PingPong,
    Randomly,
    None
}
