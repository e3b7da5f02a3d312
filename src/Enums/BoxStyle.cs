/*
 * Four box styles, Standard through Long, numbered zero to three.
 */
using UnityEngine;


public enum BoxStyle
{
    Standard,
    Short,
    Middle,
    Long
}
