/*
 * Ground and DarkOne; floor is another name for Ground.
 */
using UnityEngine;


public enum DroneType
{
    Ground,
    DarkOne,
    floor = Ground
}
