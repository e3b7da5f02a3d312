/*
 * Three values; Center is 0, so it is the default alignment.
 */
using UnityEngine;


public enum VerticalAlign
{
    Center,
    Bottom,
    Top
}
