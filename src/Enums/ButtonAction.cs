/*
 * Three button action kinds: Pressed, DownFrame and UpFrame, zero to two.
 */
using UnityEngine;


public enum ButtonAction
{
    Pressed,
    DownFrame,
    UpFrame
}
