/*
 * Two values: HigherNumber is 0, the default, and LowerNumber is 1.
 */
using UnityEngine;


public enum WaypointDirection
{
    HigherNumber,
    LowerNumber
}
