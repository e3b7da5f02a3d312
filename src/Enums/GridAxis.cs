/*
 * Two grid axes: ParallelX is zero, ParallelZ is one.
 */
using UnityEngine;


public enum GridAxis
{
    ParallelX,
    ParallelZ
}
