/*
 * Four names over four values; Unknown is an alias of None (3).
 */
using UnityEngine;


public enum TriggerType
{
    Dual,
    Button,
    Axis,
    None,
    Unknown = None
}
