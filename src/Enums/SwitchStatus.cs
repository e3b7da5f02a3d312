/*
 * Two lowercase values: connected is 0, the default, and disconnected is 1.
 */
using UnityEngine;


public enum SwitchStatus
{
    connected,
    disconnected
}
