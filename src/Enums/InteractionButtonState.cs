/*
 * None plus active and passive states for grapple up and down.
 */
using UnityEngine;


public enum InteractionButtonState
{
    None,
    GrappleUpActive,
    GrappleUpPassive,
    GrappleDownActive,
    GrappleDownPassive
}
