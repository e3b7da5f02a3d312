/*
 * Runs the level-complete menu: a row of four buttons (main menu, replay, level select, and next
 * level or shop) plus a congratulations banner, with a separate selector sprite that follows the
 * hovered button. setUp builds the grid once and parks the menu hidden above the screen.
 * moveMenuIn slides it in with iTween, and the moveOutTo methods slide it out while handing
 * control to another menu. Every slide ends in finalizeMenuMove, which uses startMenu to tell an
 * arrival (turn input on) from a departure (hide the sprites and, depending on target, load a
 * level). The fourth button shows the shop instead of the next level when the license check in
 * moveMenuIn sets shopNext.
 */
using UnityEngine;
using System.Collections;

public class CUINextMenu : CUIManagerButtons
{
    /// <summary>
    /// Separate sprite manager for the highlight; only its transform is moved to follow the hovered
    /// button.
    /// </summary>
    public CUIManagerSprites selectorSpriteManager;

    private CUIMainMenu mainMenu;
    private CUIShopMenu shopMenu;
    private CUILevelMenu levelMenu;
    private CUIHudMenu hudMenu;

    private CUILevelFade levelFader;
   
    private CUIAudioManager audioManager;

    private Transform select_trans;

    /// <summary>
    /// Selector position for each button slot; the backButtonIndex entry sits at z −1000 and is
    /// used whenever the selector should not sit on a button.
    /// </summary>
    private Vector3[] selectPositions;

    /// <summary>
    /// Chooses the fourth button's texture in createButtonGrid and its action in reactOnInput; set
    /// in moveMenuIn before the rebuild.
    /// </summary>
    private bool shopNext = false;

    private float moveSpeed = 0.4f;
    private float moveDelay = 0.1f;
    private iTween.EaseType moveEase = iTween.EaseType.easeInOutBack;

    /// <summary>
    /// Built once in setUp and reused by every slide; both tables call finalizeMenuMove when the
    /// tween ends.
    /// </summary>
    private Hashtable moveDownHashTable = new Hashtable();
    private Hashtable moveUpHashTable = new Hashtable();

    /// <summary>
    /// True while an inward slide is running, so finalizeMenuMove knows to turn input on rather
    /// than tear the menu down.
    /// </summary>
    private bool startMenu = false;

    /// <summary>
    /// Remembered from the click so finalizeMenuMove, which runs after the slide, knows which level
    /// to load.
    /// </summary>
    private ButtonTarget target;

    /// <summary>
    /// Starts at −1 so the first hover always plays the sound.
    /// </summary>
    private int lastButtonHover = -1;

    //Setup - Called in ManagerMain
    internal void setUp(CUIManagerMain manager)
    {
        // One row of four buttons; realTotalButtons adds a fifth slot for the banner. Because
        // totalButtonCount holds 4, rebuild passes totalButtonCount + 1 to get the same five
        // slots.
        int buttonLines = 1;
        int buttonColumns = 4;
        int buttonsTotal = (buttonLines * buttonColumns);
        int realTotalButtons = buttonsTotal + 1;

        base.setUp(manager, buttonLines, buttonColumns, buttonsTotal, false);
        totalButtonCount = buttonsTotal;

        mainMenu = manager.menuMain;
        shopMenu = manager.menuShop;
        levelMenu = manager.menuLevel_A;
        hudMenu = manager.menuHud;
        levelFader = manager.levelFader;
        audioManager = manager.menuAudioManager;
        
        select_trans = selectorSpriteManager.gameObject.transform;

        selectorSpriteManager.setUp();

        menuKeyNavigationOn = true;
        //Move inactive Menu off screen (should be properly aligned for all resolutions)
        transform.position = new Vector3(0f, Common.nativeScreenH, 0f);
        transform.rotation = Quaternion.identity;

        moveDownHashTable.Add("name", "moveGameDown");
        // MoveBy shifts by a full screen height up or down from wherever the menu currently is, so
        // the start position must be set before each slide.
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

        // firstBuild true adds the selector sprite; later rebuilds skip that so it is not added
        // twice.
        createButtonGrid(buttonLines, buttonColumns, realTotalButtons, true);
        

        //switch off sprites and input
        meshRenderer.enabled = false;
        // Both meshes stay hidden and input off until moveMenuIn.
        selectorSpriteManager.meshRenderer.enabled = false;
        this.enabled = false;
    }

    internal void rebuild()
    {
        // Resets buttons and clears the mesh before recreating it, so the fourth button picks up
        // the current shopNext texture; on touch screens the selector is parked again.
        resetButtons();
        clearMesh();
        createButtonGrid(buttonLines, buttonColumns, totalButtonCount + 1,false);
        if (Common.inputDevice == InputDevice.TouchScreen)
            select_trans.localPosition = selectPositions[backButtonIndex];

    }

    private void createButtonGrid(int lines, int columns, int buttonsTotal, bool firstBuild)
    {
        textures = Common.textureManager.tex_next;
        spriteAreas = new CUISpriteArea[buttonsTotal];

        // E.g. nativeScreenW 1280: gap 80, w1 160, w2 640 − 320 − 120 = 200, so buttons start at x
        // 200, 440, 680, 920 and the last ends at 1080; the row sits three gaps above the bottom.
        float gap = Common.nativeScreenW / 16;

        float w1 = gap * 2;
        float w2 = Common.nativeScreenW / 2 - w1 * 2 - gap * 1.5F;
        
        
        float[] xs = new float[columns];

        for (int i = 0; i < columns; i++)
        {
            xs[i] = w2 + i * (w1 + gap);
        }

        float yR = Common.nativeScreenH - (gap * 3);

        CUISpriteInfo over = textures["LevelSelectOver.png"];

        CUISpriteInfo up = textures["CompleteNextUp.png"];

        // The highlight is scaled by the over/up frame width ratio so it frames the button;
        // selectPositions then shift it by half the size difference to centre it, with y negated
        // for the transform.
        float sliceW = (float)(w1 * (over.frameW / up.frameW));
        float sliceH = (float)((over.frameH / over.frameW) * sliceW);

        CUISpriteArea overArea = new CUISpriteArea(0, 0, 0, sliceW, sliceH, over.frameX, over.frameY, over.frameW, over.frameH, textureSize);

        if (firstBuild)
        {
            selectorSpriteManager.addSprite(overArea);
            selectorSpriteManager.updateMesh();
        }

        selectPositions = new Vector3[buttonsTotal];

        selectPositions[backButtonIndex] = new Vector3(0f, 0f, -1000);

        for (int i = 0; i < columns; i++)
        {
            string name;
            switch(i)
            {
                case 0:
                    name = "CompleteMain";
                    break;
                case 1:
                    name = "CompleteReplay";
                    break;
                case 2:
                    name = "CompleteSelect";
                    break;
                case 3:
                    // The fourth slot's texture follows shopNext.
                    if (shopNext)
                        name = "CompleteShop";
                    else
                        name = "CompleteNext";
                    break;
                default:
                    name = "CompleteMain";
                    break;
            }

            CUISpriteInfo rb = textures[name+"Up.png"];
            // Each button gets its Up and Down texture names from the same base name.
            spriteAreas[i] = new CUISpriteArea(i,xs[i] , yR, w1, w1, rb.frameX, rb.frameY, rb.frameW, rb.frameH, textureSize, name+"Up.png", name+"Down.png");
            spriteAreas[i].touchable = true;
            selectPositions[i] = new Vector3(xs[i] - (sliceW - w1) / 2, -yR + (sliceH - w1) / 2, 0);
        }

        
        //ADD CONGRATULATIONS

        CUISpriteInfo cusi = textures["Congratulations.png"];

        // The banner takes 84% of the screen width, is centred, and sits half a gap from the top;
        // e.g. 1280 gives width 1075.2 at x 102.4, y 40.
        float cW = Common.nativeScreenW * 0.84F;
        float cH = cusi.frameH / cusi.frameW * cW;

        float cX = (Common.nativeScreenW - cW) / 2;
        float cY = gap / 2;
        
        // The banner fills the extra last slot after the four buttons.
        int index = buttonsTotal-1;
        spriteAreas[index] = new CUISpriteArea(index, cX, cY, cW, cH, cusi.frameX, cusi.frameY, cusi.frameW, cusi.frameH, textureSize);

        for (int i = 0; i < spriteAreas.Length; i++)
            addSprite(spriteAreas[i]);
        
        updateMesh();
    }

    
    protected override void resetSelector(int cursorPos)
    {
        // On touch screens the selector is always parked; on other devices it jumps to the given
        // cursor slot.
        if (Common.inputDevice == InputDevice.TouchScreen)
            select_trans.localPosition = selectPositions[backButtonIndex];
        else
            select_trans.localPosition = selectPositions[cursorPos];

        base.resetSelector(cursorPos);
    }

    //User Input
    protected override void reactOnInput(int buttonIndex, bool justHover)
    {
        if (justHover)
        {
            // Touch hover parks the selector and plays the hover sound only when the hovered
            // button changes; other devices move the selector onto the button.
            if (Common.inputDevice == InputDevice.TouchScreen)
            {
                select_trans.localPosition = selectPositions[backButtonIndex];
                
                //playbuttonOver when change buttons
                if (buttonIndex != lastButtonHover)
                {
                    audioManager.playButtonOver(true);
                    lastButtonHover = buttonIndex;
                }
            }
            else
                select_trans.localPosition = selectPositions[buttonIndex];
        }
        else
        {
            switch (buttonIndex)
            {
                // Slot 4 leads to the main menu just like slot 0.
                case 0:
                case 4:
                    target = ButtonTarget.Main;
                    moveOutToMainMenu();
                    break;
                case 1:
                    // The level is reset before the slide; the reload itself happens in
                    // finalizeMenuMove.
                    mainManager.resetLevel();
                    target = ButtonTarget.Replay;
                    moveOutToGame();
                    break;
                case 2:
                    target = ButtonTarget.Levels;
                    moveOutToLevelSelect();
                    break;
                case 3:
                    if (!shopNext)
                    {
                        target = ButtonTarget.Next;
                        moveOutToGame();
                    }
                    else
                    {
                        target = ButtonTarget.Shop;
                        moveOutToShop();
                    }
                    break;
            }
        }
            
    }
    //Movement
    internal void moveMenuIn(Menu sourceMenu)
    {
        // The HUD is switched off and pad input cleared so nothing from gameplay carries over into
        // this menu.
        hudMenu.enabled = false;

        padInput.resetInput();

        meshRenderer.enabled = true;
        selectorSpriteManager.meshRenderer.enabled = true;

        startMenu = true;

        if (sourceMenu == Menu.Hud)
        {
            // Trial always gets the shop; TrialExtended and Demo get it only once the loaded level
            // index exceeds levelsFree; everything else gets the next level.
            if (mainManager.license == License.Trial || ((mainManager.license == License.TrialExtended || mainManager.license == License.Demo) && Application.loadedLevel > mainManager.levelsFree))
                shopNext = true;
            else
                shopNext = false;

            // Rebuilt before the slide so the fourth button matches shopNext; arriving from the
            // HUD the selector starts on that button and the menu slides down from above.
            rebuild();
            levelFader.completeFadeOut();
            resetSelector(3);
            transform.position = new Vector3(0f, Common.nativeScreenH, 0f);
            iTween.MoveBy(gameObject, moveDownHashTable);
        }
        else
        {
            // From any other menu the selector starts on level select and the menu slides up from
            // below.
            resetSelector(2);
            transform.position = new Vector3(0f, -Common.nativeScreenH, 0f);
            iTween.MoveBy(gameObject, moveUpHashTable);
        }
    }

    /// <summary>
    /// Only this exit slides up; the HUD is brought in at once, while the level loads after the
    /// slide ends.
    /// </summary>
    private void moveOutToGame()
    {
        enabled = false;
        iTween.MoveBy(gameObject, moveUpHashTable);
        hudMenu.moveMenuIn(Menu.Next);
    }

    private void moveOutToShop()
    {
        shutDownMenu();
        shopMenu.moveMenuIn(Menu.Next);
    }

    private void moveOutToMainMenu()
    {
        shutDownMenu();
        mainMenu.moveMenuIn(Menu.Next);
    }

    private void moveOutToLevelSelect()
    {
        shutDownMenu();
        levelMenu.moveMenuIn(Menu.Next);
    }

    /// <summary>
    /// Turns input off before the slide down, so no click lands during the move; sprites are hidden
    /// in finalizeMenuMove.
    /// </summary>
    private void shutDownMenu()
    {
        enabled = false;
        iTween.MoveBy(gameObject, moveDownHashTable);
    }

    private void finalizeMenuMove()
    {
        // Arrival: input is turned on only now, after the slide has ended.
        if (startMenu)
        {
            startMenu = false;
            enabled = true;
        }
        else
        {
            // Departure: the game is unpaused and both meshes hidden before any level is loaded.
            Common.pauseGame = false;
            meshRenderer.enabled = false;
            selectorSpriteManager.meshRenderer.enabled = false;

            switch (target)
            {
                case ButtonTarget.Replay:
                    hudMenu.moveMenuIn(Menu.Next);
                    mainManager.setClarkController(null);
                    // Replay reloads the current level index.
                    CUICommonHelper.loadLevel(Application.loadedLevel, true, false);
                    break;
                
                case ButtonTarget.Next:
                    // Next parks the menu back above the screen at layerDepth and loads the
                    // following level index, with lastFree set once the current index exceeds 26.
                    transform.position = new Vector3(0f, Common.nativeScreenH, layerDepth);
                    mainManager.setClarkController(null);
                    bool lastFree = false;
                    if (Application.loadedLevel > 26)
                        lastFree = true;

                    CUICommonHelper.loadLevel(Application.loadedLevel + 1,false, lastFree);
                    break;

                case ButtonTarget.Main:
                    // Main and Shop both load scene index 35; Levels has no case because level
                    // select took over in moveOutToLevelSelect.
                    CUICommonHelper.loadLevel(35, false ,false);
                    break;

                case ButtonTarget.Shop:
                    CUICommonHelper.loadLevel(35, false ,false);
                    break;
            }
        }
    }
}
