/*
 * Two button states; Up is zero and so the default.
 */
using UnityEngine;


public enum ButtonState
{
    Up,
    Down
}
