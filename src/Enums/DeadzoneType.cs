/*
 * Single deadzone type, CircularClip, which is also the default value.
 */
using UnityEngine;


public enum DeadzoneType
{
    CircularClip
}
