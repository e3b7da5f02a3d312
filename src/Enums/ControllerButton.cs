/*
 * Seventeen controller buttons, LB at zero through RT at sixteen.
 */
using UnityEngine;


public enum ControllerButton
{
    LB,
    RB,
    A,
    B,
    X,
    Y,
    L3,
    R3,
    START,
    SELECT,
    SYSTEM,
    DU,
    DD,
    DL,
    DR,
    LT,
    RT
}
