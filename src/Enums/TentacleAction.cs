/*
 * Five actions numbered 0 to 4; Up is the default 0.
 */
using UnityEngine;


public enum TentacleAction
{
    Up,
    Down,
    Sleep,
    Attack,
    Delay
}
