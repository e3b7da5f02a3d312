/*
 * Six values numbered 0 to 5, with None as the default 0.
 */
using UnityEngine;


public enum RotInput
{
    None,
    TriggerLeft,
    TriggerRight,
    StickNeg,
    StickPos,
    Keyboard
}
