/*
 * Three values: None 0, FrameEvent 1, Hold 2; the default is None.
 */
using UnityEngine;


public enum RotState
{
    None,
    FrameEvent,
    Hold
}
