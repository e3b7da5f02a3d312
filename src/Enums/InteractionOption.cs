/*
 * Interaction options None, BoxUp and BoxDown, zero to two.
 */
using UnityEngine;


public enum InteractionOption
{
    None,
    BoxUp,
    BoxDown
}
