/*
 * Six values, Tex01 to Tex06, numbered 0 to 5 in order.
 */
using UnityEngine;


public enum TextureAtlas
{
    Tex01,
    Tex02,
    Tex03,
    Tex04,
    Tex05,
    Tex06
}
