/*
 * Five rotations for a move: Fixed, or front, back, left, right.
 */
using UnityEngine;


public enum MoveRelativeRotation
{
    Fixed,
    ToFront,
    ToBack,
    ToLeft,
    ToRight
}
