/*
 * Two lane corner kinds: XCorner is zero, ZCorner is one.
 */
using UnityEngine;


public enum LaneCorner
{
    XCorner,
    ZCorner
}
