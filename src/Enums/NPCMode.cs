/*
 * Four NPC modes, from Off through Idle, Randomized and Narrated.
 */
using UnityEngine;


public enum NPCMode
{
    Off,
    Idle,
    Randomized,
    Narrated
}
