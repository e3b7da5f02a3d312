/*
 * Shared button-grid behaviour for sprite menus. Buttons are sprite areas in a 1-based
 * lines-by-columns grid, with an optional back button at index buttonGridCount, just past the
 * grid. Each frame Update reads touch, the pad, or the mouse plus keyboard, depending on
 * Common.inputDevice, and routes the result: navigation keys to setKeyInput, pointer presses and
 * hovers to a hit test, and releases to a click check. A pointer click fires only if the release
 * lands inside the same button that took the press. Subclasses provide reactOnInput and may
 * override resetSelector and changeButton, and setUp must run before Update so that mainManager
 * and padInput are set.
 */
using UnityEngine;

public partial class CUIManagerButtons : CUIManagerSprites
{
    protected CUIManagerMain mainManager;
    protected CUIPadInputHandler padInput;

    /// <summary>
    /// -1 means no touch is tracked; cleared on release or when the press leaves its button.
    /// </summary>
    private int touchIndex = -1;
    /// <summary>
    /// Non-null only between a pointer press and its release or leave; Update uses it to choose
    /// between release and leave handling.
    /// </summary>
    private CUISpriteArea downButtonSprite;
    private int downButtonIndex = -1;
    
    /// <summary>
    /// Keyboard and pad cursor. Line and column are 1-based, and resetSelector keeps them in step
    /// with the index.
    /// </summary>
    protected int selectButtonIndex;
    protected int selectLineIndex   = 1;
    protected int selectColumnIndex = 1;

    protected int buttonGridCount       = 1;	// expected sum of buttons
    protected int buttonLines           = 1;
    protected int buttonColumns         = 1;
    protected int backButtonIndex       = -1;
    protected int totalButtonCount      = 1;	// the sum of all buttons

    /// <summary>
    /// True while the back button is drawn in its Over state; used so the highlight is set and
    /// cleared only once.
    /// </summary>
    protected bool hoverOnBack;
    /// <summary>
    /// Once set, changeButton returns at once and no texture changes any more.
    /// </summary>
    protected bool blockChanges;
    protected bool hasBack;
    protected bool menuKeyNavigationOn;
    protected bool isHud;
    
    /// <summary>
    /// None means no input this frame. changeButton treats every state other than Up, Down and Over
    /// as Up.
    /// </summary>
    protected enum InputState
    {
        Up      = 0,
        Over    = 1,
        Down    = 2,
        Locked  = 3,
        None    = 4
    }
    
    /// <summary>
    /// The back button, if any, always takes the index just past the grid.
    /// </summary>
    internal void setUp(CUIManagerMain manager, int buttonLines, int buttonColumns, int buttonGridCount, bool hasBack)
    {
        setUp();
        
        this.buttonGridCount                    = buttonGridCount;
        this.buttonLines                        = buttonLines;
        this.buttonColumns                      = buttonColumns;
        this.hasBack                            = hasBack;
        backButtonIndex                         = buttonGridCount;

        mainManager                             = manager;
        padInput                                = Common.padInput;
    }
    
    internal void resetButtons()
    {
        touchIndex                              = -1;
        downButtonIndex                         = -1;
        downButtonSprite                        = null;

        selectButtonIndex       = 0;
        selectLineIndex         = 1;
        selectColumnIndex       = 1;

        hoverOnBack                             = false;
    }
    
    /// <summary>
    /// Key input takes priority over pointer input in the same frame. Pointer Up is handled only
    /// while a press is tracked, and with no new press or hover the tracked press is checked for
    /// leaving its button.
    /// </summary>
    internal virtual void Update()
    {
        InputState state        = InputState.None;
        Vector2 inputPos        = Vector2.zero;
        bool keyPress           = false;
        
        if (Common.inputDevice == InputDevice.Touch)
        {
            if (Input.touchCount > 0)
            {
                scanTouchInput(ref state, ref inputPos);
            }
        }
        else if (Common.inputDevice == InputDevice.Controller)
        {
            scanKeyPadInput(ref state, ref keyPress);
        }
        else
        {
            scanMouseInput(ref state, ref inputPos);
            scanKeyPadInput(ref state, ref keyPress);
        }
        
        if (keyPress)
        {
            setKeyInput(state);
        }
        else if (state == InputState.Down || state == InputState.Over)
        {
            setDownHoverInput(inputPos, state);
        }
        else if (state == InputState.Up && downButtonSprite != null)
        {
            setUpInput(inputPos);
        }
        else if (downButtonSprite != null)
        {
            checkDownAreaLeave(inputPos);
        }
        
        // Touch mode never calls scanKeyPadInput, so the platform back key is handled here
        // instead.
        if (Input.GetKeyDown(KeyCode.Escape) && Common.inputDevice == InputDevice.Touch)
        {
            reactOnInput(backButtonIndex, false);
        }
    }

    /// <summary>
    /// Escape and the pad Options button fire the back action at once, even with menu navigation
    /// off.
    /// </summary>
    private void scanKeyPadInput(ref InputState state, ref bool keyPress)
    {
        if (   Input.GetKeyDown(KeyCode.Escape)
            || padInput.getButton(PadButton.Options, ButtonState.Down, isHud))
        {
            reactOnInput(backButtonIndex, false);
        }
        
        if (menuKeyNavigationOn)
        {
            if (   Input.GetKeyDown(KeyCode.S) 
                || Input.GetKeyDown(KeyCode.DownArrow) 
                || padInput.getStick(StickDirection.Down))
            {
                state                           = InputState.Over;
                keyPress                        = true;
                
                int lastLineIndex               = selectLineIndex;
                
                selectLineIndex++;
                if (selectLineIndex > buttonLines || lastLineIndex == 0)
                {
                    if (hasBack && selectLineIndex == buttonLines + 1)
                    {
                        selectButtonIndex       = backButtonIndex;
                    }
                    else
                    {
                        selectLineIndex         = 1;
                        if (!hasBack || (lastLineIndex > buttonLines))
                        {
                            selectColumnIndex++;
                            if (selectColumnIndex > buttonColumns)
                            {
                                selectColumnIndex   = 1;
                            }
                        }
                        selectButtonIndex       = selectColumnIndex - 1;
                    }
                }
                else
                {
                    selectButtonIndex           += buttonColumns;
                }
            }
            else if (   Input.GetKeyDown(KeyCode.W) 
                     || Input.GetKeyDown(KeyCode.UpArrow) 
                     || padInput.getStick(StickDirection.Up))
            {
                state                           = InputState.Over;
                keyPress                        = true;
                
                int lastLineIndex               = selectLineIndex;

                selectLineIndex--;
                if (selectLineIndex < 1 || lastLineIndex == buttonLines + 1)
                {
                    if (hasBack && selectLineIndex == 0)
                    {
                        selectButtonIndex       = backButtonIndex;
                    }
                    else
                    {
                        selectLineIndex         = buttonLines;
                        if (!hasBack || (lastLineIndex < 1))
                        {
                            selectColumnIndex--;
                            if (selectColumnIndex < 1)
                            {
                                selectColumnIndex = buttonColumns;
                            }
                        }
                        // This is the index of the last line in the chosen column. Example, 3
                        // lines by 2 columns, column 2: (3 - 1) * 2 + 2 - 1 = 5.
                        selectButtonIndex       = (buttonLines - 1) * buttonColumns + selectColumnIndex - 1;
                    }
                }
                else
                {
                    selectButtonIndex           -= buttonColumns;
                }
            }
            else if (   Input.GetKeyDown(KeyCode.D) 
                     || Input.GetKeyDown(KeyCode.RightArrow) 
                     || padInput.getStick(StickDirection.Right))
            {
                state            = InputState.Over;
                keyPress         = true;
                
                // Right and left walk the flat index. Past the grid the cursor stops once on the
                // back index, if there is one, then wraps. For a 6-button grid with back: 5, 6
                // (back), 0; without back: 5, 0.
                selectButtonIndex++;
                if (selectButtonIndex >= buttonGridCount)
                {
                    if (!hasBack || selectButtonIndex > backButtonIndex)
                    {
                        selectButtonIndex       = 0;
                    }
                }
                resetSelector(selectButtonIndex);
            }
            else if (   Input.GetKeyDown(KeyCode.A) 
                     || Input.GetKeyDown(KeyCode.LeftArrow) 
                     || padInput.getStick(StickDirection.Left))
            {
                state            = InputState.Over;
                keyPress         = true;

                selectButtonIndex--;
                if (selectButtonIndex < 0)
                {
                    if (hasBack && selectButtonIndex == -1)
                    {
                        selectButtonIndex       = backButtonIndex;
                    }
                    else
                    {
                        selectButtonIndex       = buttonGridCount - 1;
                    }
                }
                resetSelector(selectButtonIndex);
            }
            else if (   Input.GetKeyDown(KeyCode.Space) 
                     || Input.GetKeyDown(KeyCode.Return) 
                     || padInput.getButton(PadButton.Confirm, ButtonState.Down, isHud))
            {
                // Confirm presses and releases behave like a pointer Down and Up on the cursor's
                // button.
                state            = InputState.Down;
                keyPress         = true;
            }
            else if (   Input.GetKeyUp(KeyCode.Space) 
                     || Input.GetKeyUp(KeyCode.Return) 
                     || padInput.getButton(PadButton.Confirm, ButtonState.Up, isHud))
            {
                state            = InputState.Up;
                keyPress         = true;
            }
        }
    }

    /// <summary>
    /// A key release clicks the selected button if it is touchable, then restores its Up texture.
    /// </summary>
    private void setKeyInput(InputState state)
    {
        switch (state)
        {
        case InputState.Up:
            // reactOnInput runs first; if the action sets blockChanges, the Up texture is not
            // applied.
            if (spriteAreas[selectButtonIndex].touchable)
            {
                reactOnInput(selectButtonIndex, false);
                changeButton(selectButtonIndex, state);
            }
            break;
        case InputState.Down:
            if (spriteAreas[selectButtonIndex].touchable)
            {
                changeButton(selectButtonIndex, state);
            }
            break;
        case InputState.Over:
            // buttonGridCount is the back index, as set in setUp. The back highlight is switched
            // on when the cursor reaches it and off when it moves away.
            if (hasBack && !hoverOnBack && selectButtonIndex == backButtonIndex)
            {
                changeButton(buttonGridCount, InputState.Over);
                hoverOnBack                     = true;
            }
            else if (hasBack && hoverOnBack && selectButtonIndex != backButtonIndex)
            {
                changeButton(backButtonIndex, InputState.Up);
                hoverOnBack                     = false;
            }
            
            reactOnInput(selectButtonIndex, true);
            break;
        }
    }
    
    /// <summary>
    /// Hit-tests the pointer against every button and stops at the first match. A press on a
    /// touchable button starts tracking it; any other match counts as a hover, which moves the
    /// selector and reports it through reactOnInput.
    /// </summary>
    private void setDownHoverInput(Vector2 inputPos, InputState state)
    {
        for (int i = 0; i < totalButtonCount; i++)
        {
            // veYMin is the upper y bound and veYMax the lower one; the same bounds are used by
            // the release and leave checks.
            if (   inputPos.x >= spriteAreas[i].veXMin && inputPos.x <= spriteAreas[i].veXMax
                && inputPos.y <= spriteAreas[i].veYMin && inputPos.y >= spriteAreas[i].veYMax)
            {
                if (hoverOnBack && i != backButtonIndex)
                {
                    changeButton(backButtonIndex, InputState.Up);
                    hoverOnBack                 = false;
                }
                if (spriteAreas[i].touchable && state == InputState.Down)
                {
                    downButtonIndex             = i;
                    downButtonSprite            = spriteAreas[i];
                    changeButton(i, state);
                }
                else
                {
                    resetSelector(i);
                    if (hasBack && !hoverOnBack && i == backButtonIndex)
                    {
                        changeButton(i, InputState.Over);
                        hoverOnBack             = true;
                    }
                    reactOnInput(i, true);
                }
                break;
            }
        }
    }
    
    /// <summary>
    /// A release inside the pressed button restores its texture, reports a click and ends tracking.
    /// A release elsewhere leaves tracking to checkDownAreaLeave on a later frame.
    /// </summary>
    private void setUpInput(Vector2 inputPos)
    {
        if (   inputPos.x >= downButtonSprite.veXMin && inputPos.x <= downButtonSprite.veXMax
            && inputPos.y <= downButtonSprite.veYMin && inputPos.y >= downButtonSprite.veYMax)
        {
            changeButton(downButtonIndex, InputState.Up);
            hoverOnBack                         = false;
            reactOnInput(downButtonIndex, false);
            downButtonSprite                    = null;
        downButtonIndex                     = -1;
        touchIndex                          = -1;
        }
    }
    
    /// <summary>
    /// If the pointer moves outside the pressed button, the press is cancelled without a click.
    /// </summary>
    private void checkDownAreaLeave(Vector2 inputPos)
    {
        if (   inputPos.x < downButtonSprite.veXMin || inputPos.x > downButtonSprite.veXMax
            || inputPos.y > downButtonSprite.veYMin || inputPos.y < downButtonSprite.veYMax)
        {
            changeButton(downButtonIndex, InputState.Up);
            hoverOnBack                         = false;
            downButtonSprite                    = null;
        downButtonIndex                     = -1;
        touchIndex                          = -1;
        }
    }
    
    protected virtual void reactOnInput(int buttonIndex, bool justHover)
    {
        // This method is overridden
    }

    /// <summary>
    /// Looks up the frame named by the sprite area for the given state, rewrites that sprite's UVs
    /// and pushes them into the mesh; positions stay unchanged.
    /// </summary>
    protected virtual void changeButton(int buttonIndex, InputState state)
    {
        if (blockChanges)
        {
            return;
        }
        
        CUISpriteInfo info;
        switch (state)
        {
        case InputState.Up:
            info                    = textures[spriteAreas[buttonIndex].upTexture];
            break;
        case InputState.Down:
            info                    = textures[spriteAreas[buttonIndex].downTexture];
            break;
        case InputState.Over:
            info                    = textures[spriteAreas[buttonIndex].overTexture];
            break;
        default:
            info                    = textures[spriteAreas[buttonIndex].upTexture];
            break;
        }
        spriteAreas[buttonIndex].updateUVs(info.frameX, info.frameY, info.frameW, info.frameH, textureSize);
        modifySpriteUV(buttonIndex, spriteAreas[buttonIndex]);
    }

    protected virtual void resetSelector(int buttonIndex)
    {
        selectButtonIndex                       = buttonIndex;
        if (buttonIndex >= 0 && buttonIndex < buttonGridCount)
        {
            selectButtonIndex                   = buttonIndex;
            float a                             = (buttonIndex + 1) / buttonColumns;
            if ((buttonIndex + 1) % buttonColumns > 0)
            {
                selectLineIndex                 = 1 + (int) a;
            }
            else
            {
                selectLineIndex                 = (int) a;
            }
            selectColumnIndex                   = buttonIndex + 1 - (selectLineIndex - 1) * buttonColumns;
        }
        else if (hasBack && buttonIndex == backButtonIndex)
        {
            selectButtonIndex                   = backButtonIndex;
            selectLineIndex                     = buttonLines + 1;
            selectColumnIndex                   = buttonColumns;
        }
        else
        {
            selectButtonIndex                   = 1;
            selectLineIndex                     = 1;
            selectColumnIndex                   = 1;
        }
    }
}
