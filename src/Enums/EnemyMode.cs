/*
 * Ten enemy modes; None is zero and Below is nine.
 */
using UnityEngine;


public enum EnemyMode
{
    None,
    Off,
    Idle,
    Kill,
    Search,
    Patrol,
    Guard,
    Randomly,
    Narrated,
    Below
}
