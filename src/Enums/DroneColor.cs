/*
 * None plus three guide colours, A to C, numbered one to three.
 */
using UnityEngine;


public enum DroneColor
{
    None,
    GuideColorA,
    GuideColorB,
    GuideColorC
}
