/*
 * Three values: Mobile 0, the default, Console 1 and PC 2.
 */
using UnityEngine;

public enum TargetDevice
{
    Mobile,
    Console,
    PC
}
