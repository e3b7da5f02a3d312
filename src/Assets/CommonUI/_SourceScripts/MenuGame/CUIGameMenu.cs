/*
 * Runs the in-game pause menu: four stacked buttons (replay, level select, options, main menu)
 * plus a resume button, slid on and off screen with iTween. A press sets target, locks input,
 * starts the slide out and usually brings in the next menu at once. The main-menu button first
 * asks for confirmation through popupMenu and closePopUp. finalizeMenuMove, the iTween completion
 * callback, unlocks input on arrival; after leaving it finishes Replay or Main by loading a level.
 */
using System.Collections;
using UnityEngine;

public class CUIGameMenu : CUIManagerButtons
{
    public CUIManagerSprites selectorSpriteManager;

    private CUIMainMenu mainMenu;
    private CUILevelMenu levelMenu;
    private CUIOptionsMenu optionsMenu;
    private CUICreditsMenu creditsMenu;
    private CUIHudMenu hudMenu;
    public CUIPopUpMenu popupMenu;
    public CUILevelFade serverFade;
    private CUILevelFade levelFader;

    private Vector3[] selectPositions;
    private Transform select_trans;

    private bool startMenu;
    /// <summary>
    /// Set by each accepted press and cleared only when a slide-in finishes or the pop-up closes,
    /// so one press acts per visit.
    /// </summary>
    private bool blockInputReaction = true;

    private float moveSpeed = 0.4f;
    private float moveDelay = 0.1f;
    private iTween.EaseType moveEase = iTween.EaseType.easeInOutSine;
    private Hashtable moveDownHashTable = new Hashtable();
    private Hashtable moveUpHashTable = new Hashtable();

    private CUIAudioManager audioManager;

    /// <summary>
    /// Chosen action, read by finalizeMenuMove after the slide out; only Replay and Main trigger
    /// anything there.
    /// </summary>
    private ButtonTarget target = ButtonTarget.Play;

    /// <summary>
    /// Last hovered index, so the hover sound plays once per change of button, not on every hover
    /// call.
    /// </summary>
    private int lastButtonHover = -1;


    #region [srart]
    internal void setUp(CUIManagerMain manager)
    {
        // Four grid buttons plus a resume button outside the grid: the base setUp gets 4, while
        // totalButtonCount and the sprite arrays use 5.
        int lines = 4;
        int column = 1;
        int total = lines * column;
        int re_total = total + 1;

        setUp(manager, lines, column, total, true);
        totalButtonCount = re_total;

        mainMenu = manager.menuMain;
        levelMenu = manager.menuLevel_A;
        optionsMenu = manager.menuOptions;
        creditsMenu = manager.menuCredits;
        hudMenu = manager.menuHud;
        levelFader = manager.levelFader;
        audioManager = manager.menuAudioManager;

        select_trans = selectorSpriteManager.gameObject.transform;
        selectorSpriteManager.setUp();
        menuKeyNavigationOn = true;

        transform.position = new Vector3(0, Common.nativeScreenH, 0);
        transform.rotation = Quaternion.identity;

        // init itween down hashTable
        moveDownHashTable.Add("name", "moveGameDown");
        // Relative iTween moves of one Screen.height. Both tables end in finalizeMenuMove by name,
        // which tells arrival from departure through startMenu.
        moveDownHashTable.Add("y", -Screen.height);
        moveDownHashTable.Add("time", moveSpeed);
        moveDownHashTable.Add("delay", moveDelay);
        moveDownHashTable.Add("easetype", moveEase);
        moveDownHashTable.Add("oncomplete", "finalizeMenuMove");
        moveDownHashTable.Add("oncompletetarget", gameObject);

        // init itween up hashTable
        moveUpHashTable.Add("name", "moveGameUp");
        moveUpHashTable.Add("y", Screen.height);
        moveUpHashTable.Add("time", moveSpeed);
        moveUpHashTable.Add("delay", moveDelay);
        moveUpHashTable.Add("easetype", moveEase);
        moveUpHashTable.Add("oncomplete", "finalizeMenuMove");
        moveUpHashTable.Add("oncompletetarget", gameObject);

        iTween.Init(gameObject);

        createButtonGrid(lines, column, re_total, true);
        // Hidden and disabled until moveMenuIn.
        meshRenderer.enabled = false;
        selectorSpriteManager.meshRenderer.enabled = false;
        enabled = false;
    }

    internal void rebuild()
    {
        resetButtons();
        clearMesh();
        createButtonGrid(buttonLines, buttonColumns, totalButtonCount, false);


        if (Common.inputDevice == InputDevice.MouseKey)
        {
            select_trans.localPosition = selectPositions[backButtonIndex];
        }
    }

    /// <summary>
    /// Stacks the four buttons in one centred column with equal gaps, and places the resume button
    /// near the far edge.
    /// </summary>
    private void createButtonGrid(int lines, int columns, int buttonsTotal, bool firstBuild)
    {
        textures = Common.textureManager.tex_game;
        spriteAreas = new CUISpriteArea[buttonsTotal];
        CUISpriteInfo spriteInfo = textures["MReplayUp.png"];

        // Button 
        float buttonWidth = Common.nativeScreenW / 2.6f;
        float buttonHeight = spriteInfo.frameH / spriteInfo.frameW * buttonWidth;
        // Free height is split into lines+3 gaps, one before each button and three after the last.
        // Example: H=768 and buttonHeight=100 give gaps of 52.6, buttons at 52.6, 205.1, 357.7 and
        // 510.3, and about 157.7 left after the last button.
        float buttonSpaceY = (Common.nativeScreenH - lines * buttonHeight) / (lines + 3);
        float buttonPosX = (Common.nativeScreenW - buttonWidth) / 2;

        // Selector
        CUISpriteInfo select = textures["MSelectOver.png"];
        // The selector scales with its frame's ratio to the button frame and is centred
        // horizontally; each button's selector y is -buttonPosY shifted by half the height
        // difference.
        float selW = buttonWidth * (select.frameW / spriteInfo.frameW);
        float selH = select.frameH / select.frameW * selW;
        float selX = buttonPosX - (selW - buttonWidth) / 2;
        CUISpriteArea selSprite = new CUISpriteArea(0, 0, 0, selW, selH, select.frameX, select.frameY, select.frameW, select.frameH, textureSize);
        if (firstBuild)
        {
            selectorSpriteManager.addSprite(selSprite);
            selectorSpriteManager.updateMesh();
        }

        // Sized to buttonsTotal (5), so backButtonIndex must be below 5 for the resume entries to
        // fit.
        selectPositions = new Vector3[buttonsTotal];

        // Button 1
        int counter = 0;
        float buttonPosY = buttonSpaceY * (counter + 1) + buttonHeight * counter;
        spriteAreas[counter] = new CUISpriteArea(counter, buttonPosX, buttonPosY, buttonWidth, buttonHeight, spriteInfo.frameX, spriteInfo.frameY, spriteInfo.frameW, spriteInfo.frameH, textureSize, "MReplayUp.png", "MReplayDown.png");
        selectPositions[counter] = new Vector3(selX, -buttonPosY + (selH - buttonHeight) / 2, 0);

        // Button 2
        counter++;
        buttonPosY = buttonSpaceY * (counter + 1) + buttonHeight * counter;
        spriteInfo = textures["MLevelUp.png"];
        spriteAreas[counter] = new CUISpriteArea(counter, buttonPosX, buttonPosY, buttonWidth, buttonHeight, spriteInfo.frameX, spriteInfo.frameY, spriteInfo.frameW, spriteInfo.frameH, textureSize, "MLevelUp.png", "MLevelDown.png");
        selectPositions[counter] = new Vector3(selX, -buttonPosY + (selH - buttonHeight) / 2, 0);

        // Button 3
        counter++;
        buttonPosY = buttonSpaceY * (counter + 1) + buttonHeight * counter;
        spriteInfo = textures["MOptionsUp.png"];
        spriteAreas[counter] = new CUISpriteArea(counter, buttonPosX, buttonPosY, buttonWidth, buttonHeight, spriteInfo.frameX, spriteInfo.frameY, spriteInfo.frameW, spriteInfo.frameH, textureSize, "MOptionsUp.png", "MOptionsDown.png");
        selectPositions[counter] = new Vector3(selX, -buttonPosY + (selH - buttonHeight) / 2, 0);

        // Button 4
        counter++;
        buttonPosY = buttonSpaceY * (counter + 1) + buttonHeight * counter;
        spriteInfo = textures["MMainUp.png"];
        spriteAreas[counter] = new CUISpriteArea(counter, buttonPosX, buttonPosY, buttonWidth, buttonHeight, spriteInfo.frameX, spriteInfo.frameY, spriteInfo.frameW, spriteInfo.frameH, textureSize, "MMainUp.png", "MMainDown.png");
        selectPositions[counter] = new Vector3(selX, -buttonPosY + (selH - buttonHeight) / 2, 0);


        // Back Button
        CUISpriteInfo spriteInfoBack;
        // Controller input gets the _Y resume textures; every other device uses the plain ones.
        switch (Common.inputDevice)
        {
            case InputDevice.TouchScreen:
                spriteInfoBack = textures["MResumeUp.png"];
                break;
            case InputDevice.MouseKey:
                spriteInfoBack = textures["MResumeUp.png"];
                break;
            case InputDevice.Controller:
                spriteInfoBack = textures["MResumeUp_Y.png"];
                break;
            default:
                spriteInfoBack = textures["MResumeUp.png"];
                break;
        }

        // The resume button is 1/9.3 of the screen width and centred, with its y at H -
        // 1.5*backHeight: for backHeight 80 on a 768 screen that is 648, leaving half its height
        // free at the edge.
        float backWidth = Common.nativeScreenW / 9.3f;
        float backHeight = spriteInfoBack.frameH / spriteInfoBack.frameW * backWidth;
        float backY = backHeight / 4;
        float backX = (Common.nativeScreenW - backWidth) / 2;
        float backYPos = Common.nativeScreenH - backHeight - backY * 2;
        counter = backButtonIndex;
        if (Common.inputDevice == InputDevice.Controller)
        {
            spriteAreas[counter] = new CUISpriteArea(counter, backX, backYPos, backWidth, backHeight, spriteInfoBack.frameX, spriteInfoBack.frameY, spriteInfoBack.frameW, spriteInfoBack.frameH, textureSize, "MResumeUp_Y.png", "MResumeDown.png", "MResumeOver_Y.png");
        }
        else
        {
            spriteAreas[counter] = new CUISpriteArea(counter, backX, backYPos, backWidth, backHeight, spriteInfoBack.frameX, spriteInfoBack.frameY, spriteInfoBack.frameW, spriteInfoBack.frameH, textureSize, "MResumeUp.png", "MResumeDown.png", "MResumeOver.png");
        }
        // Point at z -1000 where the selector is parked when nothing should look highlighted.
        selectPositions[counter] = new Vector3(0, 0, -1000f);

        // Mouse input parks the selector; other devices start on button 0.
        if (Common.inputDevice == InputDevice.MouseKey)
        {
            select_trans.localPosition = selectPositions[backButtonIndex];
        }
        else
        {
            select_trans.localPosition = selectPositions[0];
        }


        // set spriteAreas in ChildSpriteManager (from base class)
        foreach (CUISpriteArea spriteA in spriteAreas)
        {
            addSprite(spriteA);
        }

        updateMesh();

    }



    #endregion

    #region [update]

    /// <summary>
    /// Same parking rule as in createButtonGrid, applied before the base implementation runs.
    /// </summary>
    protected override void resetSelector(int cursorPos)
    {
        if (Common.inputDevice == InputDevice.MouseKey)
        {
            select_trans.localPosition = selectPositions[backButtonIndex];
        }
        else
        {
            select_trans.localPosition = selectPositions[cursorPos];
        }

        base.resetSelector(cursorPos);
    }

    protected override void reactOnInput(int buttonIndex, bool justHover)
    {
        // A hover only moves the selector and, for non-mouse input, plays the hover sound once per
        // new index.
        if (justHover)
        {
            

            if (Common.inputDevice == InputDevice.MouseKey)
            {
                select_trans.localPosition = selectPositions[backButtonIndex];
            }
            else
            {
                select_trans.localPosition = selectPositions[buttonIndex];

                if (buttonIndex != lastButtonHover)
                {
                    audioManager.playButtonOver(true);
                    lastButtonHover = buttonIndex;
                }

            }
        } 
        else if (blockInputReaction == false)
        {
            // Locks input before acting, so a second press during the slide out is ignored.
            blockInputReaction = true;
            
            switch (buttonIndex)
            {
                // Replay resets the level now and reloads it in finalizeMenuMove; case 4 resumes
                // play.
                case 0: target = ButtonTarget.Replay; // restart level
                    mainManager.resetLevel();
                    moveOutToRestart();
                    break;
                case 1: target = ButtonTarget.Levels; moveOutToLevelSelect();
                    break;
                case 2: target = ButtonTarget.Controls; moveOutToOptions();
                    break;
                // The main-menu button only opens the confirmation pop-up; target is set later in
                // closePopUp.
                case 3: showPopUp();
                    break;
                case 4: target = ButtonTarget.Play; moveOutToGame();
                    break;
            }
        }
    }

    /// <summary>
    /// Disables this menu and half-fades serverFade while the pop-up is up; blockInputReaction
    /// stays set until closePopUp.
    /// </summary>
    private void showPopUp()
    {
        enabled = false;
        serverFade.halfFadeOut();
        popupMenu.moveMenuIn(Menu.Game);
    }

    /// <summary>
    /// The menu is reactivated either way; on confirm the level is saved through
    /// levelSaver.OnApplicationQuit before the slide to the main menu.
    /// </summary>
    internal void closePopUp(bool confirmed)
    {
        reactivateMenu();
        if (confirmed)
        {
            mainManager.levelSaver.OnApplicationQuit();
            target = ButtonTarget.Main;
            moveOutToMain();
        }
    }

    private void reactivateMenu()
    {
        blockInputReaction = false;
        enabled = true;
        serverFade.completeFadeIn();
    }

    /// <summary>
    /// Coming from the HUD, the level is half-faded and the panel drops in from one screen above;
    /// from any other menu it rises from below. startMenu makes the next finalizeMenuMove unlock
    /// input.
    /// </summary>
    internal void moveMenuIn(Menu sourceMenu)
    {
        padInput.resetInput();
        meshRenderer.enabled = true;
        selectorSpriteManager.meshRenderer.enabled = true;
        resetSelector(0);
        startMenu = true;

        if (sourceMenu == Menu.Hud)
        {
            levelFader.halfFadeOut();
            transform.position = new Vector3(0, Common.nativeScreenH, 0);
            iTween.MoveBy(gameObject, moveDownHashTable);
        }
        else
        {
            transform.position = new Vector3(0, -Common.nativeScreenH, 0);
            iTween.MoveBy(gameObject, moveUpHashTable);
        }
    }
    #endregion

    #region [move]

    /// <summary>
    /// Resume clears the level fade and slides the panel up while the HUD comes in;
    /// finalizeMenuMove then only hides the meshes.
    /// </summary>
    private void moveOutToGame()
    {
        enabled = false;
        levelFader.completeFadeIn();
        iTween.MoveBy(gameObject, moveUpHashTable);
        hudMenu.moveMenuIn(Menu.Game);
    }

    /// <summary>
    /// Blacks out, slides up and completes the fade-out; the level reload waits for
    /// finalizeMenuMove with target Replay.
    /// </summary>
    private void moveOutToRestart()
    {
        enabled = false;
        levelFader.blackOut();
        iTween.MoveBy(gameObject, moveUpHashTable);
        levelFader.completeFadeOut();
    }

    private void moveOutToLevelSelect()
    {
        enabled = false;
        iTween.MoveBy(gameObject, moveDownHashTable);
        levelMenu.moveMenuIn(Menu.Game);
    }

    /// <summary>
    /// Passes Menu.Next to the main menu; the level load happens in finalizeMenuMove with target
    /// Main.
    /// </summary>
    private void moveOutToMain()
    {
        enabled = false;
        iTween.MoveBy(gameObject, moveDownHashTable);
        mainMenu.moveMenuIn(Menu.Next);
    }

    private void moveOutToCredits()
    {
        enabled = false;
        iTween.MoveBy(gameObject, moveDownHashTable);
        creditsMenu.moveMenuIn(Menu.Game);
    }

    private void moveOutToOptions()
    {
        enabled = false;
        iTween.MoveBy(gameObject, moveDownHashTable);
        optionsMenu.moveMenuIn(Menu.Game);
    }
    #endregion

    #region [finalize]

    /// <summary>
    /// Arrival unlocks input. Departure hides the meshes and, for Replay or Main only, calls
    /// setClarkController(null) and loads a level, the current one for Replay.
    /// </summary>
    private void finalizeMenuMove()
    {
        if (startMenu)
        {
            startMenu = false;
            blockInputReaction = false;
            enabled = true;
        }
        else
        {
            meshRenderer.enabled = false;
            selectorSpriteManager.meshRenderer.enabled = false;

            switch (target)
            {
               case ButtonTarget.Replay: hudMenu.moveMenuIn(Menu.Game);
                   mainManager.setClarkController(null);
                   CUICommonHelper.loadLevel(Application.loadedLevel, true, false);
                   break;
               case ButtonTarget.Main: mainManager.setClarkController(null);
                   CUICommonHelper.loadLevel(35, false, false);
                   break;
           }
       }
   }
    #endregion
}
