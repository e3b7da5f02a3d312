/*
 * Four enemy type identifiers, numbered zero to three in order.
 */
using UnityEngine;


public enum EnemyType
{
    ChessMaster,
    Railer,
    Hoverbot,
    FatBoy
}
