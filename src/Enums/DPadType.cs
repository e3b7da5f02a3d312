/*
 * Unknown shares None's value, zero, so the two compare equal.
 */
using UnityEngine;


public enum DPadType
{
    None,
    Axis,
    Button,
    Unknown = None
}
