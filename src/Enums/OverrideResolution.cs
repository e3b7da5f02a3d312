/*
 * Three values, None, P720 and P480, numbered 0 to 2 in order.
 */
using UnityEngine;


public enum OverrideResolution
{
    None,
    P720,
    P480
}
