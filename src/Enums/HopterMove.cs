/*
 * Fifteen hopter move steps, from Pause at zero to JumpB at fourteen.
 */
using UnityEngine;


public enum HopterMove
{
    Pause,
    WaitForClark,
    ZPos,
    XPos,
    ZNeg,
    XNeg,
    Clock,
    CounterClock,
    TurnAround,
    Up5,
    Down5,
    GrappleUp,
    GrappleDown,
    JumpA,
    JumpB
}
