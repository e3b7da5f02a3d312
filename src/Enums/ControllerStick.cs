/*
 * Three stick identifiers: LeftStick, RightStick and DPad, zero to two.
 */
using UnityEngine;


public enum ControllerStick
{
    LeftStick,
    RightStick,
    DPad
}
