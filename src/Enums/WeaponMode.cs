/*
 * Two values: Railer is 0, the default, and Pattern is 1.
 */
using UnityEngine;


public enum WeaponMode
{
    Railer,
    Pattern
}
