/*
 * Five horizontal alignments, from Left at zero to Right at four.
 */
using UnityEngine;


public enum HorizontalAlign
{
    Left,
    HalfLeft,
    Center,
    HalfRight,
    Right
}
