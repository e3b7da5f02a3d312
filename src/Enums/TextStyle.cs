/*
 * Four styles numbered 0 to 3, with SingleLiner as the default 0.
 */
using UnityEngine;

public enum TextStyle
{
    SingleLiner,
    DoubleLiner,
    ShortLiner,
    Scream
}
