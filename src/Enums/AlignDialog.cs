/*
 * Two dialog alignments: Left is zero, Right is one.
 */
using UnityEngine;


public enum AlignDialog
{
    Left,
    Right
}
