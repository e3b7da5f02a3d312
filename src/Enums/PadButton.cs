/*
 * Two values: Confirm is 0, the default, and Options is 1.
 */
using UnityEngine;


public enum PadButton
{
    Confirm,
    Options
}
