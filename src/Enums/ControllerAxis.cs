/*
 * Eight controller axis identifiers, LX through RT, zero to seven.
 */
using UnityEngine;


public enum ControllerAxis
{
    LX,
    LY,
    RX,
    RY,
    DX,
    DY,
    LT,
    RT
}
