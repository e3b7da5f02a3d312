/*
 * Five values with None as 0, the default, then four directions.
 */
using UnityEngine;


public enum RelativeHeadDirection
{
    None,
    Forward,
    Right,
    Left,
    Back
}
