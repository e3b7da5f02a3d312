/*
 * Three Android environment identifiers, numbered zero to two in order.
 */
using UnityEngine;


public enum AndroidEnvironment
{
    Ouya,
    Amazon,
    NVidiaShield
}
