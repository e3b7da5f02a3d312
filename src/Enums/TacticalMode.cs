/*
 * Six modes numbered 0 to 5; Attack is 0, so it is the default.
 */
using UnityEngine;


public enum TacticalMode
{
    Attack,
    Approach,
    Untrap,
    Wait,
    Randomize,
    Patrol
}
