/*
 * Fade states Off, FadeIn, Stay and FadeOut, zero to three.
 */
using UnityEngine;


public enum FadeState
{
    Off,
    FadeIn,
    Stay,
    FadeOut
}
