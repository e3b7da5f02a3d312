using UnityEngine;

public partial class CUIManagerButtons
{
    // While a button is held down the state stays None, so Update checks whether the pointer left it.
    private void scanTouchInput(ref InputState state, ref Vector2 inputPos)
    {
        Touch touch                             = Input.GetTouch(0);
        switch (touch.phase)
        {
        case TouchPhase.Began:
            state                               = InputState.Down;
            break;
        case TouchPhase.Moved:
        case TouchPhase.Stationary:
            if (downButtonSprite == null)
            {
                state                           = InputState.Over;
            }
            break;
        case TouchPhase.Ended:
            state                               = InputState.Up;
            break;
        }
        inputPos                                = toMenuPosition(touch.position);
    }

    private void scanMouseInput(ref InputState state, ref Vector2 inputPos)
    {
        if (Input.GetMouseButtonDown(0))
        {
            state                               = InputState.Down;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            state                               = InputState.Up;
        }
        else if (!Input.GetMouseButton(0) || downButtonSprite == null)
        {
            state                               = InputState.Over;
        }
        inputPos                                = toMenuPosition(Input.mousePosition);
    }

    // Screen pixels (y up) to sprite area space: native pixels, y = 0 at the top and negative below.
    private Vector2 toMenuPosition(Vector2 screenPos)
    {
        return new Vector2(screenPos.x / Common.screenScale, screenPos.y / Common.screenScale - Common.nativeScreenH);
    }
}
