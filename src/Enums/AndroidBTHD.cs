/*
 * Enum with a single constant, whose value is zero.
 */
using UnityEngine;


public enum AndroidBTHD
{
    MogaProB
}
