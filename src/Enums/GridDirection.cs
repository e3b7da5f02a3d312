/*
 * None, four axis directions, then All; None is zero, All is five.
 */
using UnityEngine;


public enum GridDirection
{
    None,
    ZPositiv,
    XPositiv,
    ZNegativ,
    XNegativ,
    All
}
