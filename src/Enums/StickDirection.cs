/*
 * Four directions numbered 0 to 3; Left is the default, with no None.
 */
using UnityEngine;


public enum StickDirection
{
    Left,
    Right,
    Up,
    Down
}
