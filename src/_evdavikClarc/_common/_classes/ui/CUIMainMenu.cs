/*
 * Builds and runs the main menu. It is one column of sprite buttons: Play, Level select, Options,
 * Shop or Credits depending on the license, an optional game-services button, and Quit. A separate
 * selector sprite jumps to the hovered row. setUp must run first and only once: it lays out the
 * grid, parks the menu above the screen and leaves it hidden and disabled. moveMenuIn slides the
 * menu on with iTween, and every button action calls shutDownMenu to slide it away before handing
 * over to the next menu. Both slides end in finalizeMenuMove, which uses startMenu to tell an
 * arrival from a departure and, after Play, loads a level limited by the license.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Polling, hit tests and texture swaps come from CUIManagerButtons; this class adds the layout,
/// the selector movement and the action behind each row index.
/// </summary>
public class CUIMainMenu : CUIManagerButtons
{
    /// <summary>
    /// Has its own mesh holding one sprite, the highlight frame. Moving between rows only moves its
    /// transform to an entry of selectPositions; the mesh is not rebuilt.
    /// </summary>
    public CUIManagerSprites selectorSpriteManager;
    /// <summary>
    /// May be left unassigned; setUp and shutDownMenu skip it when null.
    /// </summary>
    public CUIImageFader backgroundFader;
    public CUIImageSprite loadingSprite;
    private CUILevelMenu levelMenu;
    private CUIOptionsMenu optionsMenu;
    private CUIShopMenu shopMenu;
    private CUICreditsMenu creditsMenu;
    private CUIHudMenu hudMenu;

    private CUILevelFade levelFader;
    private CUIAudioManager audioManager;

    /// <summary>
    /// Duration, start delay and easing shared by both slide tweens.
    /// </summary>
    private float moveSpeed = 0.4f;
    private float moveDelay = 0.1f;
    private iTween.EaseType moveEase = iTween.EaseType.easeInCubic;
    /// <summary>
    /// Filled once in setUp. Each tween moves the menu by one Screen.height as measured at that
    /// time, then calls finalizeMenuMove on this object.
    /// </summary>
    private Hashtable moveDownHashTable = new Hashtable();
    private Hashtable moveUpHashTable = new Hashtable();

    /// <summary>
    /// Holds one local position per button, plus a final slot at backButtonIndex that holds a
    /// parked position at z -1000 used under touch input.
    /// </summary>
    private Vector3[] selectPositions;
    private Transform select_trans;

    /// <summary>
    /// The game-services login runs only on the first completed arrival.
    /// </summary>
    private bool firstAppearance = true;
    /// <summary>
    /// True from moveMenuIn until its slide finishes, so finalizeMenuMove can tell which way the
    /// menu just moved.
    /// </summary>
    private bool startMenu;
    /// <summary>
    /// Set only by the Play button. 0 means no level is loaded when the departure slide ends.
    /// </summary>
    private int loadLevel;
    /// <summary>
    /// Keeps the hover sound from repeating while the same row stays hovered; -1 before any hover.
    /// </summary>
    private int lastButtonHover = -1;

    internal bool loading;
    internal bool playsTheme;
    /// <summary>
    /// The menu that called moveMenuIn; Menu.Intro causes the logo textures to be unloaded on
    /// departure.
    /// </summary>
    internal Menu backMenu;

    /// <summary>
    /// Call once per instance: Hashtable.Add throws on a key that already exists, so a second call
    /// fails when it fills the tween tables.
    /// </summary>
    internal void setUp(CUIManagerMain manager)
    {
        // The value in effect is six rows in one column. With six rows the fifth row is the
        // game-services button and Quit moves to the sixth. There is no back button, so base setUp
        // puts backButtonIndex at 6, just past the grid.
        int buttonsLines = 5;
        buttonsLines = 6;
        int buttonColumns = 1;
        int buttonGridCount  = buttonsLines * buttonColumns;
        int totalButtonCount = buttonGridCount;

        setUp(manager, buttonsLines, buttonColumns, buttonGridCount, false);

        // Base setUp does not store the total, so it is set here before createButtonGrid sizes
        // spriteAreas from it.
        this.totalButtonCount = totalButtonCount;
        levelMenu = manager.menuLevel_A;
        optionsMenu = manager.menuOptions;
        shopMenu = manager.menuShop;
        creditsMenu = manager.menuCredits;
        hudMenu = manager.menuHud;
        
        levelFader = manager.levelFader;
        audioManager = manager.menuAudioManager;
        
        select_trans = selectorSpriteManager.gameObject.transform;
        
        selectorSpriteManager.setUp();

        menuKeyNavigationOn = true;
        // Starts above the screen, which is where the Menu.Next and Menu.Intro slides begin.
        transform.position = new Vector3(0.0f, Common.nativeScreenH, 0.0f);
        transform.rotation = Quaternion.identity;

        // MoveBy treats y as an offset, so this tween lowers the menu by one screen height. It
        // serves both for entering from above and for leaving downward.
        moveDownHashTable.Add("name",             "moveMainDown");
        moveDownHashTable.Add("y",                -Screen.height);
        moveDownHashTable.Add("time",             moveSpeed);
        moveDownHashTable.Add("delay",            moveDelay);
        moveDownHashTable.Add("easetype",         moveEase);
        moveDownHashTable.Add("oncomplete",       "finalizeMenuMove");
        moveDownHashTable.Add("oncompletetarget", gameObject);
        
        // Raises the menu by one screen height, for entering from below.
        moveUpHashTable.Add("name",             "moveLevelUp");
        moveUpHashTable.Add("y",                Screen.height);
        moveUpHashTable.Add("time",             moveSpeed);
        moveUpHashTable.Add("delay",            moveDelay);
        moveUpHashTable.Add("easetype",         moveEase);
        moveUpHashTable.Add("oncomplete",       "finalizeMenuMove");
        moveUpHashTable.Add("oncompletetarget", gameObject);

        iTween.Init(gameObject);
        createButtonGrid(buttonsLines, buttonColumns, totalButtonCount, true);

        // Touch has no lasting hover, so the selector is parked in the back slot; keyboard, pad
        // and mouse start on Play.
        if (Common.inputDevice == InputDevice.Touch)
        {
            select_trans.localPosition = selectPositions[backButtonIndex];
        }
        else
        {
            select_trans.localPosition = selectPositions[0];
        }

        if (backgroundFader != null)
        {
            backgroundFader.setUp(manager, 1);
        }
        
        // The loading image keeps a 527:380 shape at half the native height and is centred. With a
        // 1920x1080 native screen it is about 748.9 wide, at x 585.6 and y 270.
        float loadingSpriteH        = Common.nativeScreenH / 2;
        float loadingSpriteW        = loadingSpriteH / 380.0f * 527.0f;
        float loadingSpriteX        = (Common.nativeScreenW - loadingSpriteW) / 2;
        float loadingSpriteY        = (Common.nativeScreenH - loadingSpriteH) / 2;

        loadingSprite.setUp(loadingSpriteX, loadingSpriteY, loadingSpriteW, loadingSpriteH);
        loadingSprite.showSprite(false);
        
        audioManager.playTheme(true);

        // Stays invisible, with Update not polling, until moveMenuIn.
        meshRenderer.enabled                    = false;
        selectorSpriteManager.meshRenderer.enabled = false;
        this.enabled        = false;
    }

    /// <summary>
    /// Recreates the button sprites in place. Input state is reset first so that no pressed or
    /// hovered index points into the old spriteAreas. With firstBuild false, the selector mesh is
    /// rebuilt only when mainManager.usesAGC or usesGCenter is set.
    /// </summary>
    internal void rebuild()
    {
        int buttonsLines                        = 5;
        buttonsLines                            = 6;
        totalButtonCount                        = buttonsLines;
        buttonGridCount                         = buttonsLines;
        buttonLines                             = buttonsLines;
        // The back slot again sits just past the grid, matching the extra entry createButtonGrid
        // puts in selectPositions.
        backButtonIndex                         = buttonGridCount;

        resetButtons();
        clearMesh();
        createButtonGrid(buttonLines, buttonColumns, totalButtonCount, false);

        if (Common.inputDevice == InputDevice.Touch)
        {
            select_trans.localPosition          = selectPositions[backButtonIndex];
        }
        else
        {
            select_trans.localPosition          = selectPositions[0];
        }
    }
    
    /// <summary>
    /// Every row takes the height derived from the MPlayUp frame, whatever its own frame size. Rows
    /// are added in index order, so button index, spriteAreas index and mesh sprite order all
    /// agree.
    /// </summary>
    private void createButtonGrid(int lines, int columns, int buttonsTotal, bool firstBuild)
    {
        textures = Common.textureManager.tex_main;
        spriteAreas = new CUISpriteArea[buttonsTotal];

        // Six rows use a narrower button, and so a shorter row, than five.
        float buttonW        = Common.nativeScreenW / 2.6f;
		if (lines == 6)
        {
            buttonW          = Common.nativeScreenW / 2.9f;
        }
        
        CUISpriteInfo info   = textures["MPlayUp.png"];

        float buttonH        = info.frameH / info.frameW * buttonW;
        // Two gaps lie above the first row, one between rows and two below the last, so lines + 3
        // gaps share the leftover height. Example: native height 1080, buttonH 100, six rows gives
        // a gap of (1080 - 600) / 9 = 53.3, row 0 at y 106.7 and row 1 at 260.
        float gridGapV       = (Common.nativeScreenH - lines * buttonH) / (lines + 3);
        float gridPosX       = (Common.nativeScreenW - buttonW) / 2;
        
        CUISpriteInfo info2  = textures["MSelectOver.png"];
        
        // The selector is sized from the MSelectOver frame relative to the MPlayUp width. It is
        // shifted left by half the extra width so it is centred over the button.
        float buttonW2       = buttonW * (info2.frameW / info.frameW);
        float buttonH2       = info2.frameH / info2.frameW * buttonW2;
        float gridPosX_shift = gridPosX - (buttonW2 - buttonW) / 2;

        CUISpriteArea selArea= new CUISpriteArea(0, 0.0f, 0.0f, buttonW2, buttonH2, info2.frameX, info2.frameY, info2.frameW, info2.frameH, textureSize);
        // On a rebuild the existing selector mesh is kept unless one of these manager flags is
        // set.
        if (firstBuild || mainManager.usesAGC || mainManager.usesGCenter)
        {
            selectorSpriteManager.clearMesh();
            selectorSpriteManager.addSprite(selArea);
            selectorSpriteManager.updateMesh();
        }

        // Has one extra slot for the back index; backButtonIndex equals buttonsTotal here, so it
        // is the last element.
        selectPositions      = new Vector3[buttonsTotal + 1];
        selectPositions[backButtonIndex] = new Vector3((float) 0.0f, 0.0f, -1000.0f);
        
        int i           = 0;
        float y_pos     = gridGapV * (i + 2) + buttonH * i;
        spriteAreas[i]  = new CUISpriteArea(i, gridPosX,
                                            y_pos, buttonW, buttonH, 
                                            info.frameX, info.frameY, info.frameW, info.frameH, textureSize, 
                                            "MPlayUp.png", "MPlayDown.png");
        // Selector y uses -y_pos, the opposite sign to the sprite areas. Adding half the height
        // difference centres the taller selector on the row.
        selectPositions[i] = new Vector3(gridPosX_shift, -y_pos + (buttonH2 - buttonH) / 2, 0.0f);
        
        i++;
        info            = textures["MLevelUp.png"];
        y_pos           = gridGapV * (i + 2) + buttonH * i;
        spriteAreas[i]  = new CUISpriteArea(i, gridPosX, 
                                            y_pos, buttonW, buttonH, 
                                            info.frameX, info.frameY, info.frameW, info.frameH, textureSize, 
                                            "MLevelUp.png", "MLevelDown.png");
        selectPositions[i] = new Vector3(gridPosX_shift, -y_pos + (buttonH2 - buttonH) / 2, 0.0f);
        
        i++;
        info            = textures["MOptionsUp.png"];
        y_pos           = gridGapV * (i + 2) + buttonH * i;
        spriteAreas[i]  = new CUISpriteArea(i, gridPosX, 
                                            y_pos, buttonW, buttonH, 
                                            info.frameX, info.frameY, info.frameW, info.frameH, textureSize, 
                                            "MOptionsUp.png", "MOptionsDown.png");
        selectPositions[i] = new Vector3(gridPosX_shift, -y_pos + (buttonH2 - buttonH) / 2, 0.0f);
        
        // Trial, TrialExtended and Demo show Shop in row 3; Full and the add-on licenses show
        // Credits. reactOnInput uses the same split.
        i++;
        y_pos = gridGapV * (i + 2) + buttonH * i;
        switch (mainManager.license)
        {
            case License.Trial:
            case License.TrialExtended:
            case License.Demo:
                info = textures["MShopUp.png"];
                spriteAreas[i] = new CUISpriteArea(i, gridPosX, 
                                                   y_pos, buttonW, buttonH, 
                                                   info.frameX, info.frameY, info.frameW, info.frameH, textureSize, 
                                                   "MShopUp.png", "MShopDown.png");
                break;
            case License.Full:
            case License.AddOn1:
            case License.AddOn2:
            case License.AddOn3:
                info = textures["MCreditsUp.png"];
                spriteAreas[i] = new CUISpriteArea(i, gridPosX, 
                                                   y_pos, buttonW, buttonH, 
                                                   info.frameX, info.frameY, info.frameW, info.frameH, textureSize, 
                                                   "MCreditsUp.png", "MCreditsDown.png");
                break;
        }
        selectPositions[i] = new Vector3(gridPosX_shift, -y_pos + (buttonH2 - buttonH) / 2, 0.0f);
        
        // This row exists only in the six-row layout and pushes Quit from index 4 to index 5.
        if (lines == 6)
        {
            i++;
            info              = textures["MGameCircleUp.png"];
            y_pos             = gridGapV * (i + 2) + buttonH * i;
            spriteAreas[i]    = new CUISpriteArea(i, gridPosX, 
                                                  y_pos, buttonW, buttonH, 
                                                  info.frameX, info.frameY, info.frameW, info.frameH, textureSize, 
                                                  "MGameCircleUp.png", "MGameCircleDown.png");
            selectPositions[i] = new Vector3(gridPosX_shift, -y_pos + (buttonH2 - buttonH) / 2, 0.0f);
        }
        
        i++;
        info              = textures["MQuitUp.png"];
        y_pos             = gridGapV * (i + 2) + buttonH * i;
        spriteAreas[i]    = new CUISpriteArea(i, gridPosX, 
                                              y_pos, buttonW, buttonH, 
                                              info.frameX, info.frameY, info.frameW, info.frameH, textureSize, 
                                              "MQuitUp.png", "MQuitDown.png");
        selectPositions[i] = new Vector3(gridPosX_shift, -y_pos + (buttonH2 - buttonH) / 2, 0.0f);

        foreach (CUISpriteArea mesh in spriteAreas)
        {
            addSprite(mesh);
        }

        updateMesh();
    }

    /// <summary>
    /// Moves the selector to the given row, or parks it under touch, then lets the base recompute
    /// the line and column.
    /// </summary>
    protected override void resetSelector(int cursorPos)
    {
        if (Common.inputDevice == InputDevice.Touch)
        {
            select_trans.localPosition          = selectPositions[backButtonIndex];
        }
        else
        {
            select_trans.localPosition          = selectPositions[cursorPos];
        }
        base.resetSelector(cursorPos);
    }

    /// <summary>
    /// A hover only moves the selector. A click picks the action by row index, so these cases must
    /// follow the order createButtonGrid lays the rows out in.
    /// </summary>
    protected override void reactOnInput(int buttonIndex, bool justHover)
    {
        if (justHover)
        {
            if (Common.inputDevice == InputDevice.Touch)
            {
                select_trans.localPosition      = selectPositions[backButtonIndex];
            }
            else
            {
                select_trans.localPosition      = selectPositions[buttonIndex];
                
                // The over sound plays only when the hovered row changes.
                if (buttonIndex != lastButtonHover)
                {
                    audioManager.playButtonOver(true);
                    lastButtonHover             = buttonIndex;
                }
            }
        }
        else
        {
            switch (buttonIndex)
            {
            // Only remembers the current level; the load happens in finalizeMenuMove once the
            // slide-out ends.
            case 0:                
                loadLevel                = mainManager.levelCurrentIndex;
                moveOutToGame();
                break;		
            case 1:
                moveOutToLevelSelect();
                break;
            case 2:
                moveOutToOptions();
                break;
            case 3:
                switch (mainManager.license)
                {
                case License.Trial:
                case License.TrialExtended:
                case License.Demo:
                    moveOutToShop();
                    break;
                case License.Full:
                case License.AddOn1:
                case License.AddOn2:
                case License.AddOn3:
                    moveOutToCredits();
                    break;
                }
                break;
            // Index 4 is Quit in the five-row layout. In the six-row one it is the game-services
            // button: with mainManager.usesGPGS set it opens the achievement overlay, otherwise it
            // tries LoginToGameServices.
            case 4:
                if (buttonLines == 5)
                {
                    // Disabling stops Update polling, and blockChanges freezes button textures
                    // before quitting.
                    this.enabled        = false;
                    blockChanges        = true;
                    mainManager.QuitClarc();
                }
                else if (buttonLines == 6)
                {
                    if (mainManager.usesGPGS)
                    {
                        CommonCloudGaming.achievementsManager.CallAchievmentOverlay();
                    }
                    else
                    {
                        LoginToGameServices();
                    }
                }
                break;
            // 5 is Quit in the six-row layout. 6 is also backButtonIndex, so Escape or the pad
            // Options button, which the base class sends to the back index, quits as well.
            case 5:
            case 6:
            case 7:
                this.enabled        = false;
                blockChanges        = true;
                mainManager.QuitClarc();
                break;
            }
        }
    }

    /// <summary>
    /// Runs only when mainManager.usesGPGS is off and an init manager exists. The cast throws if
    /// that manager is not a GPGSMainInitializer.
    /// </summary>
    private void LoginToGameServices()
    {
        if (!mainManager.usesGPGS && CommonCloudGaming.mainInitManager != null)
        {
            GPGSMainInitializer gcm     = (GPGSMainInitializer) CommonCloudGaming.mainInitManager;
            gcm.CallManualUserLogin();
        }
    }
    
    /// <summary>
    /// Shows or hides the centred loading image and records the state in the loading field.
    /// </summary>
    internal void showLoadingScreen(bool loading)
    {
        loadingSprite.showSprite(loading);
        this.loading = loading;
    }
    
    /// <summary>
    /// Used by other menus to return here. sourceMenu picks both the starting edge and the fader
    /// calls.
    /// </summary>
    internal void moveMenuIn(Menu sourceMenu)
    {
        // finalizeMenuMove unloads the main textures when a level loads, so they are reloaded here
        // if the backdrop has lost its texture.
        if (mainManager.mainBackdrop.uiMaterial.mainTexture == null)
        {
            Common.textureManager.loadMainTexturesFromResources();
        }

        backMenu                                = sourceMenu;
        meshRenderer.enabled                    = true;
        selectorSpriteManager.meshRenderer.enabled = true;

        // Puts the selector on Play and resets the base line and column to row 1.
        resetSelector(0);
        
        startMenu = true;
        switch (sourceMenu)
        {
        // Menu.Next also blacks out the level fader. Next and Intro both slide down from above.
        case Menu.Next:
            backgroundFader.startFadeIn(null, -1.0f, 0.2f, 8.0f);
            levelFader.blackOut();
            transform.position                  = new Vector3(0.0f, Common.nativeScreenH, 0.0f);
            iTween.MoveBy(gameObject, moveDownHashTable);
            break;
        case Menu.Intro:
            backgroundFader.startFadeIn(null, -1.0f, 0.2f, 8.0f);
            transform.position                  = new Vector3(0.0f, Common.nativeScreenH, 0.0f);
            iTween.MoveBy(gameObject, moveDownHashTable);
            break;
        // Any other source slides up from below, with a different third fade argument.
        default:
            backgroundFader.startFadeIn(null, -1.0f, 2.0f, 8.0f);
			transform.position                  = new Vector3(0.0f, -Common.nativeScreenH, 0.0f);
            iTween.MoveBy(gameObject, moveUpHashTable);
            break;
        }
    }

    /// <summary>
    /// Each exit starts this menu's slide-out, then calls the next menu's moveMenuIn with Menu.Main
    /// as its source.
    /// </summary>
    private void moveOutToLevelSelect()
    {
        shutDownMenu();
        levelMenu.moveMenuIn(Menu.Main);
    }
    
    private void moveOutToOptions()
    {
        shutDownMenu();
        optionsMenu.moveMenuIn(Menu.Main);
    }

    /// <summary>
    /// Only the Shop and game exits stop the theme; the other menus keep it playing.
    /// </summary>
    private void moveOutToShop()
    {
        shutDownMenu();
        audioManager.playTheme(false);
        shopMenu.moveMenuIn(Menu.Main);
    }

    private void moveOutToCredits()
    {
        shutDownMenu();
        creditsMenu.moveMenuIn(Menu.Main);
    }

    private void moveOutToGame()
    {
        shutDownMenu();
        audioManager.playTheme(false);
        hudMenu.moveMenuIn(Menu.Main);
    }
    
    /// <summary>
    /// The menu stays disabled until its arrival finishes, so no button can call this while
    /// startMenu is still true. The departure slide therefore runs the departure branch of
    /// finalizeMenuMove.
    /// </summary>
    private void shutDownMenu()
    {
        this.enabled        = false;
        if (backgroundFader != null)
        {
            backgroundFader.startFadeOut(null, 8.0f);
        }
        iTween.MoveBy(gameObject, moveDownHashTable);
    }
    
    /// <summary>
    /// Called by name by iTween through oncomplete and oncompletetarget, which is why a private
    /// method works here.
    /// </summary>
    private void finalizeMenuMove()
    {
        if (startMenu)
        {
            startMenu       = false;
            this.enabled    = true;
            audioManager.playTheme(true);

            if (firstAppearance)
            {
                firstAppearance = false;
                LoginToGameServices();
            }
        }
        else
        {
            if (backMenu == Menu.Intro)
            {
                Common.textureManager.unloadLogoTexturesFromMemory();
            }
            
            // Each departure clears the global pause flag.
            Common.pauseGame                    = false;
            
            meshRenderer.enabled                = false;
            selectorSpriteManager.meshRenderer.enabled = false;
            
            // Runs only after Play. Main textures are unloaded and the menu is parked off-screen
            // before the level loads.
            if (loadLevel != 0)
            {
                Common.textureManager.unloadMainTexturesFromMemory();
                transform.position              = new Vector3(0.0f, Screen.height, 0.0f);
                // Full loads the chosen level and Trial always loads level 1. TrialExtended and
                // Demo cap the level at levelsFree + 1: with levelsFree 3, a chosen level 7 loads
                // level 4. The add-on licenses load nothing here.
                switch (mainManager.license)
                {
                case License.Full:
                    CUICommonHelper.loadLevel(loadLevel, false, false);
                    break;
                case License.Trial:
                    CUICommonHelper.loadLevel(1, false, false);
                    break;
                case License.TrialExtended:
                case License.Demo:
                    if (loadLevel <= mainManager.levelsFree + 1)
                    {
                        CUICommonHelper.loadLevel(loadLevel, false, false);
                    }
                    else
                    {
                        CUICommonHelper.loadLevel(mainManager.levelsFree + 1, false, false);
                    }
                    break;
                }
                // Cleared so that later exits to other menus do not load a level.
                loadLevel                       = 0;
            }
        }
    }
}
