/*
 * Declares scan control, reset, and move, rotation and grapple PlayerInput fetches.
 */
using UnityEngine;

public interface InputHandlerInterface
{
    void setScanActive(bool active);
    bool resetInput();
    void scanInput();
    PlayerInput fetchMoveInput(GridDirection heading);
    PlayerInput fetchRotationInput();
    PlayerInput fetchGrappleInput();
}
