/*
 * Three collision kinds; None is zero and so the default.
 */
using UnityEngine;


public enum CollisionType
{
    None,
    Queue,
    Stop
}
