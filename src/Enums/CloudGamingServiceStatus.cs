/*
 * Three service statuses; Unavailable is zero and so the default.
 */
using UnityEngine;


public enum CloudGamingServiceStatus
{
    Unavailable,
    InitializationRequested,
    Ready
}
