/*
 * Shows a controls poster with a back button as a menu that slides in from above. setUp builds two
 * iTween hashtables that move the object by one screen height down or up, builds the sprites, then
 * hides and disables itself. moveMenuIn records the calling menu and slides down. Either button
 * slides back up and hands control to the options menu if it was the caller. iTween calls
 * finalizeMenuMove by name on completion, and startMenu tells whether that completion ends a
 * slide-in (enable input) or a slide-out (hide mesh, free assets).
 */
using System.Collections;
using UnityEngine;

public class CUIControlsMenu : CUIManagerButtons {

    float moveSpeed = 0.4f;
    float moveDelay = 0.1f;
    CUIOptionsMenu optionsMenu;

    iTween.EaseType moveEase = iTween.EaseType.easeInOutSine;
    bool startMenu;
    Hashtable moveDownHashTable = new Hashtable();
    Hashtable moveUpHashTable = new Hashtable();

    Menu backMenu;


    internal void setUp ( CUIManagerMain manager){


        // One poster slot plus one back slot gives buttonsTotal = 2. The base setUp receives
        // buttonCount 1, while totalButtonCount is then set to 2, so backButtonIndex has to fall
        // inside the 2-slot spriteAreas array.
        int lines = 1, columns = 1, buttonCount = lines * columns, buttonsTotal = buttonCount + 1;

        setUp(manager, lines, columns, buttonCount, true);

        totalButtonCount = buttonsTotal;
        optionsMenu = manager.menuOptions;
        menuKeyNavigationOn = true;


        // Parked at y = nativeScreenH above the view. The slide moves by Screen.height, not
        // nativeScreenH.
        transform.position = new Vector3(0f, Common.nativeScreenH, 0f);
        transform.rotation = Quaternion.identity;

        // "oncomplete" names finalizeMenuMove as a string on oncompletetarget, so renaming that
        // method silently stops both slides from finishing.
        moveDownHashTable.Add("name", "moveGameDown");
        moveDownHashTable.Add("y", -Screen.height);
        moveDownHashTable.Add("time", moveSpeed);
        moveDownHashTable.Add("delay", moveDelay);
        moveDownHashTable.Add("easetype", moveEase);
        moveDownHashTable.Add("oncomplete", "finalizeMenuMove");
        moveDownHashTable.Add("oncompletetarget", gameObject);

        moveUpHashTable.Add("name", "moveGameUp");
        moveUpHashTable.Add("y", Screen.height);
        moveUpHashTable.Add("time", moveSpeed);
        moveUpHashTable.Add("delay", moveDelay);
        moveUpHashTable.Add("easetype", moveEase);
        moveUpHashTable.Add("oncomplete", "finalizeMenuMove");
        moveUpHashTable.Add("oncompletetarget", gameObject);

        iTween.Init(gameObject);

        createButtonGrid(lines, columns, buttonsTotal, true);
        meshRenderer.enabled = false;
        // Remains disabled until finalizeMenuMove enables it after a slide-in.
        this.enabled = false;


    }

    /// <summary>
    /// Rebuilds with the stored grid size. The back-button art is chosen again from the current
    /// Common.inputDevice.
    /// </summary>
    internal void rebuild()
    {
        resetButtons();
        clearMesh();
        createButtonGrid(buttonLines, buttonColumns, totalButtonCount, false);    
    }

    void createButtonGrid(int lines, int columns, int buttonsTotal, bool firstBuild)
    {

        textures = Common.textureManager.tex_explain; 
        spriteAreas = new CUISpriteArea[buttonsTotal];

        CUISpriteInfo back;
        // Only a controller uses the _Y variants. Touch, mouse and any other device use the plain
        // art.
        switch (Common.inputDevice)
        {
            case InputDevice.TouchScreen:
                back = textures["MResumeUp.png"];
            break;
            case InputDevice.MouseKey:
                back = textures["MResumeUp.png"];
            break;
            case InputDevice.Controller:
                back = textures["MResumeUp_Y.png"];;
            break;
            default:
                back = textures["MResumeUp.png"];
            break;
        }

        CUISpriteInfo controls_poster = textures["Controls_Poster.png"];

        //---BACKBUTTONS----------------------------------------------------------------------------------------

        float widthBack = Common.nativeScreenW / 9.3f;
        float heightBack = back.frameH / back.frameW * widthBack;
        float topBorderBack = heightBack / 4f;
        float xPosBack = (Common.nativeScreenW - widthBack) / 2f;
        float yPosBack = Common.nativeScreenH - heightBack - topBorderBack;

        // The poster takes 84% of native width with its aspect kept. It is centred, then shifted
        // by a quarter of the back height in x and by half the back height in y, to make room for
        // the back button.
        float width = Common.nativeScreenW * 0.84f; ;
        float height = controls_poster.frameH / controls_poster.frameW * width;
        float xPos = (Common.nativeScreenW - width) / 2f + heightBack / 4f ;
        float yPos = (Common.nativeScreenH - height) / 2f - heightBack / 2f;

        
        int index = 0;
        spriteAreas[index] = new CUISpriteArea(index, xPos, yPos, width, height, controls_poster.frameX, controls_poster.frameY, controls_poster.frameW, controls_poster.frameH, textureSize, "Controls_Poster.png", "Controls_Poster.png");

        index = backButtonIndex;
        if (Common.inputDevice == InputDevice.Controller)
        {
            spriteAreas[index] = new CUISpriteArea(index, xPosBack, yPosBack, widthBack, heightBack, back.frameX, back.frameY, back.frameW, back.frameH, textureSize, "MResumeUp_Y.png", "MResumeDown.png", "MResumeOver_Y.png");
        }
        else
        {
            spriteAreas[index] = new CUISpriteArea(index, xPosBack, yPosBack, widthBack, heightBack, back.frameX, back.frameY, back.frameW, back.frameH, textureSize, "MResumeUp.png", "MResumeDown.png", "MResumeOver.png");
        }
       
        foreach (CUISpriteArea sprite in spriteAreas)
        {
             addSprite(sprite);
        }

       
        updateMesh();
    }

    /// <summary>
    /// Hover does nothing, and both indices leave the menu the same way.
    /// </summary>
    protected override void reactOnInput(int buttonIndex, bool justHover)
    {

        if (justHover == false)
        {
            switch (buttonIndex)
            {

                case 0:
                    moveOutToMenu();

                    break;

                case 1:
                    moveOutToMenu();
                    break;
            }
        }
    }

    /// <summary>
    /// Resetting pad input drops presses carried over from the previous menu. The position is reset
    /// so the slide always starts from above.
    /// </summary>
    internal void moveMenuIn(Menu sourceMenu)
    {
        
        backMenu = sourceMenu;
        padInput.resetInput();
        meshRenderer.enabled = true;
        resetSelector(0);
        startMenu = true;
        transform.position = new Vector3(0f, Common.nativeScreenH, 0f);

        iTween.MoveBy(gameObject, moveDownHashTable);

    }

    /// <summary>
    /// Disabled first so input stops during the slide. Only an Options caller gets a menu moved
    /// back in; for any other source, nothing is moved in.
    /// </summary>
    void moveOutToMenu()
    {
        this.enabled = false;
        iTween.MoveBy(gameObject, moveUpHashTable);

        switch (backMenu)
        {
            case Menu.Options:
                optionsMenu.moveMenuIn(Menu.Controls);
                break;


            default:
                break;
        }
        
    }

    /// <summary>
    /// Reached once after each slide.
    /// </summary>
    void finalizeMenuMove()
    {
        if (startMenu)
        {
            startMenu = false;
            this.enabled = true;
        }

        else
        {
            meshRenderer.enabled = false;
            // Runs after the slide-out, once the menu is hidden, to release assets no longer
            // referenced.
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
    }

}
