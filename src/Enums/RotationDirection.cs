/*
 * Five values numbered 0 to 4; Fixed is 0 and so the default.
 */
using UnityEngine;

public enum RotationDirection
{
    Fixed,
    Turning,
    Clock,
    Counterclock,
    TurnAround
}
