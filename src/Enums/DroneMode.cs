/*
 * Seven drone modes; the lowercase inactive is an alias of Inactive, both zero.
 */
using UnityEngine;


public enum DroneMode
{
    Inactive,
    Free,
    Docked,
    Program,
    Pause,
    Broken,
    Repairing,
    inactive = Inactive
}
