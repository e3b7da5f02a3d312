/*
 * Seventeen values numbered 0 to 16 in declaration order; None is 0, the default, and Next is 16.
 */
using UnityEngine;


public enum PatrolScanTurn
{
    None,
    LeftGo,
    RightGo,
    LeftStop,
    RightStop,
    LeftRight,
    RightLeft,
    ZPos,
    XPos,
    ZNeg,
    XNeg,
    ZAxis,
    XAxis,
    Narrative_A,
    Narrative_B,
    Narrative_C,
    Next
}
