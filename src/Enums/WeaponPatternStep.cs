/*
 * Six step values numbered 0 to 5; L is 0 and Fire is 5.
 */
using UnityEngine;


public enum WeaponPatternStep
{
    L,
    C,
    R,
    DelayShort,
    PauseLong,
    Fire,
}
