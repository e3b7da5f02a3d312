/*
 * Runs the options menu: a centred column of four buttons (language, sound, input controls,
 * restore) plus a resume button, with a selector sprite and a background fader. setUp builds it
 * once and hides it above the screen. moveMenuIn records the calling menu in backMenu and slides
 * the menu in, while moveOutToMenu and moveOutToControls slide it away and start the next menu.
 * The restore button opens a confirmation popup; closePopUp may adjust license state and then
 * calls restoreLicense, which asks the purchase manager to restore and waits for
 * completeLicenseRestore. finalizeMenuMove uses startMenu to tell an arrival from a departure.
 */
using UnityEngine;
using System.Collections;

public class CUIOptionsMenu : CUIManagerButtons
{
    /// <summary>
    /// Separate sprite manager for the highlight; only its transform moves.
    /// </summary>
    public CUIManagerSprites selectorSpriteManager;
    public CUIImageFader backgroundFader;
    /// <summary>
    /// Shown while a license restore is pending and hidden again in completeLicenseRestore.
    /// </summary>
    public CUIShopTalk shopTalk;
    /// <summary>
    /// Half-faded behind the popup and faded back in by reactivateMenu.
    /// </summary>
    public CUILevelFade serverFade;
    public CUIPopUpMenu popupMenu;
    private CUIMainMenu mainMenu;
    private CUIGameMenu gameMenu;
    private CUIControlsMenu controlsMenu;

    private CUILevelFade levelFader;

    private CUIAudioManager audioManager;

    private Transform select_trans;

    /// <summary>
    /// Selector position for each slot; the resume slot holds a parked position at z −1000.
    /// </summary>
    private Vector3[] selectPositions;

    private float moveSpeed = 0.4f;
    private float moveDelay = 0.1f;
    private iTween.EaseType moveEase = iTween.EaseType.easeInOutBack;

    private Hashtable moveDownHashTable = new Hashtable();
    private Hashtable moveUpHashTable = new Hashtable();

    /// <summary>
    /// True while an inward slide runs, so finalizeMenuMove turns input on instead of hiding the
    /// sprites.
    /// </summary>
    private bool startMenu = false;

    /// <summary>
    /// Menu that resume returns to; kept across a visit to the controls menu.
    /// </summary>
    private Menu backMenu;

    /// <summary>
    /// Starts at −1 so the first hover always plays the sound.
    /// </summary>
    private int lastButtonHover = -1;

    //Setup - Called in ManagerMain
    internal void setUp(CUIManagerMain manager)
    {
        // Four buttons in one column plus a resume slot; totalButtonCount holds all five, so
        // rebuild passes it directly.
        int buttonLines = 4;
        int buttonColumns = 1;
        int buttonsTotal = (buttonLines * buttonColumns);
        int realTotalButtons = buttonsTotal + 1;

        base.setUp(manager, buttonLines, buttonColumns, buttonsTotal, true);
        totalButtonCount = realTotalButtons;

        mainMenu = manager.menuMain;
        gameMenu = manager.menuGame;
        controlsMenu = manager.menuControls;

        levelFader = mainManager.levelFader;

        audioManager = manager.menuAudioManager;
        
        select_trans = selectorSpriteManager.gameObject.transform;

        selectorSpriteManager.setUp();

        menuKeyNavigationOn = true;
        //Move inactive Menu off screen (should be properly aligned for all resolutions)
        transform.position = new Vector3(0f, Common.nativeScreenH, 0f);
        transform.rotation = Quaternion.identity;

        // MoveBy shifts by a full screen height relative to the current position, so each caller
        // sets the start position first; both tables call finalizeMenuMove when done.
        moveDownHashTable.Add("name", "moveOptionsDown");
        moveDownHashTable.Add("y", -Screen.height);
        moveDownHashTable.Add("time", moveSpeed);
        moveDownHashTable.Add("delay", moveDelay);
        moveDownHashTable.Add("easetype", moveEase);
        moveDownHashTable.Add("oncomplete", "finalizeMenuMove");
        moveDownHashTable.Add("oncompletetarget", gameObject);

        moveUpHashTable.Add("name", "moveOptionsUp");
        moveUpHashTable.Add("y", Screen.height);
        moveUpHashTable.Add("time", moveSpeed);
        moveUpHashTable.Add("delay", moveDelay);
        moveUpHashTable.Add("easetype", moveEase);
        moveUpHashTable.Add("oncomplete", "finalizeMenuMove");
        moveUpHashTable.Add("oncompletetarget", gameObject);

        iTween.Init(gameObject);

        // The background fader is set up before the grid is built.
        backgroundFader.setUp(manager, 1);
        createButtonGrid(buttonLines, buttonColumns, realTotalButtons, true);

        //switch off sprites and input
        meshRenderer.enabled = false;
        selectorSpriteManager.meshRenderer.enabled = false;
        this.enabled = false;
    }

    internal void rebuild()
    {
        // Called after the sound toggle so the sound button swaps to the On or Off texture;
        // firstBuild false keeps the selector sprite from being added again.
        clearMesh();
        createButtonGrid(buttonLines, buttonColumns, totalButtonCount,false);
        if (Common.inputDevice == InputDevice.TouchScreen) 
            select_trans.localPosition = selectPositions[backButtonIndex];
    }

    private void createButtonGrid(int lines, int columns, int buttonsTotal, bool firstBuild)
    {
        textures = Common.textureManager.tex_options;
        spriteAreas = new CUISpriteArea[buttonsTotal];

        CUISpriteInfo spriteLanguage_Info = textures["OptLanguageUp.png"];

        // Buttons are 1/2.6 of the native width and keep the language frame's aspect; the vertical
        // space left after four buttons is split into seven gaps, e.g. H 720 with lH 100 gives
        // gaps of about 45.7.
        float lW = Common.nativeScreenW / 2.6F;
        float lH = (spriteLanguage_Info.frameH / spriteLanguage_Info.frameW) * lW;

        float lGap = (Common.nativeScreenH - (lines * lH)) / (lines + 3);
        float lX = (Common.nativeScreenW-lW) / 2;

        CUISpriteInfo over = textures["MSelectOver.png"];
        
        // The highlight is scaled by the over/up frame ratio; olX shifts it left by half the extra
        // width so it is centred on the button.
        float sliceW = (float)(lW * (over.frameW / spriteLanguage_Info.frameW));
        float sliceH = (float)((over.frameH / over.frameW) * sliceW);

        float olX = lX - (sliceW - lW) / 2;

        CUISpriteArea overArea = new CUISpriteArea(0, 0, 0, sliceW, sliceH, over.frameX, over.frameY, over.frameW, over.frameH, textureSize);
        
        if (firstBuild)
        {
            selectorSpriteManager.addSprite(overArea);
            selectorSpriteManager.updateMesh();
        }

        selectPositions = new Vector3[buttonsTotal];

        int count = 0;

        // Button k starts at gap·(k+1) + height·k, leaving three gaps below the fourth button for
        // the resume button.
        float yN = (lGap * (count + 1)) + lH * count;

        spriteAreas[count] = new CUISpriteArea(count, lX, yN, lW, lH, spriteLanguage_Info.frameX, spriteLanguage_Info.frameY, spriteLanguage_Info.frameW, spriteLanguage_Info.frameH, textureSize, "OptLanguageUp.png", "OptLanguageDown.png");

        selectPositions[count] = new Vector3(olX, -yN + (sliceH - lH) / 2, 0);

        count++;

        yN = (lGap * (count + 1)) + lH * count;

        CUISpriteInfo spriteMusic_Info; 

        string musicString = "OptSoundOn";

        // The sound button shows the Off texture while the audio manager is in silent mode.
        if (mainManager.menuAudioManager.silentMode)
            musicString = "OptSoundOff";

        spriteMusic_Info = textures[musicString + "Up.png"];

        spriteAreas[count] = new CUISpriteArea(count, lX, yN, lW, lH, spriteMusic_Info.frameX, spriteMusic_Info.frameY, spriteMusic_Info.frameW, spriteMusic_Info.frameH, textureSize, musicString + "Up.png", musicString + "Down.png");

        selectPositions[count] = new Vector3(olX, -yN + (sliceH - lH) / 2, 0);

        count++;

        yN = (lGap * (count + 1)) + lH * count;

        spriteLanguage_Info = textures["OptInputUp.png"];

        spriteAreas[count] = new CUISpriteArea(count, lX, yN, lW, lH, spriteLanguage_Info.frameX, spriteLanguage_Info.frameY, spriteLanguage_Info.frameW, spriteLanguage_Info.frameH, textureSize, "OptInputUp.png", "OptInputDown.png");

        selectPositions[count] = new Vector3(olX, -yN + (sliceH - lH) / 2, 0);

        count++;

        yN = (lGap * (count + 1)) + lH * count;

        spriteLanguage_Info = textures["OptRestoreUp.png"];

        spriteAreas[count] = new CUISpriteArea(count, lX, yN, lW, lH, spriteLanguage_Info.frameX, spriteLanguage_Info.frameY, spriteLanguage_Info.frameW, spriteLanguage_Info.frameH, textureSize, "OptRestoreUp.png", "OptRestoreDown.png");

        selectPositions[count] = new Vector3(olX, -yN + (sliceH - lH) / 2, 0);

        CUISpriteInfo spriteBack_Info; 
        // Controllers get the _Y resume textures, every other device the plain one.
        switch(Common.inputDevice)
            {
                case InputDevice.TouchScreen:
                spriteBack_Info= textures["MResumeUp.png"];
                break;
            case InputDevice.MouseKey:
                spriteBack_Info= textures["MResumeUp.png"];
                break;
            case InputDevice.Controller:
                spriteBack_Info= textures["MResumeUp_Y.png"];
                break;
            default:
                spriteBack_Info = textures["MResumeUp.png"];
                break;
            }
        
        // Resume is 1/9.3 of the native width, centred, with a quarter of its height as bottom
        // margin.
        float sbW = Common.nativeScreenW / 9.3F;
        float sbH = (spriteBack_Info.frameH / spriteBack_Info.frameW) * sbW;
        float sbX = (Common.nativeScreenW - sbW)/2;
        float sbY = Common.nativeScreenH - sbH - (sbH / 4);

        // The resume button goes into the base class's backButtonIndex slot rather than the next
        // count.
        count = backButtonIndex;

        if (Common.inputDevice == InputDevice.Controller)
        {
            spriteAreas[count] = new CUISpriteArea(count, sbX, sbY, sbW, sbH, spriteBack_Info.frameX, spriteBack_Info.frameY, spriteBack_Info.frameW, spriteBack_Info.frameH, textureSize, "MResumeUp_Y.png", "MResumeDown.png","MResumeOver_Y.png");
        }
        else
        {
            spriteAreas[count] = new CUISpriteArea(count, sbX, sbY, sbW, sbH, spriteBack_Info.frameX, spriteBack_Info.frameY, spriteBack_Info.frameW, spriteBack_Info.frameH, textureSize, "MResumeUp.png", "MResumeDown.png","MResumeOver.png");
        }

        // The resume slot's selector position is the parked one, so the selector is hidden while
        // it is targeted.
        selectPositions[count] = new Vector3(0, 0, -1000);

        // Touch screens start with the selector parked, other devices on the language button.
        if (Common.inputDevice == InputDevice.TouchScreen)
        {
            select_trans.localPosition = selectPositions[backButtonIndex];
        }
        else
        {
            select_trans.localPosition = selectPositions[0];
        }
        // Every area is added before one updateMesh builds the mesh.
        foreach (CUISpriteArea sArea in spriteAreas)
        {
            addSprite(sArea);
        }
        updateMesh();
    }

    protected override void resetSelector(int cursorPos)
    {
        // On touch screens the selector is always parked; on other devices it follows the cursor
        // slot.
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
            // Touch hover only parks the selector; other devices move it and play the hover sound
            // when the hovered button changes.
            if (Common.inputDevice == InputDevice.TouchScreen)
                select_trans.localPosition = selectPositions[backButtonIndex];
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
        else
        {
            switch (buttonIndex)
            {
                case 0:
                    // Cycles Eng → Ger → Esp → Fra → Rus → Ita → Eng; a language outside this list
                    // is left unchanged.
                    switch (Common.language)
                    {
                        case DialogLanguage.Eng:
                            mainManager.setLanguage(DialogLanguage.Ger, false);
                            break;
                        case DialogLanguage.Ger:
                            mainManager.setLanguage(DialogLanguage.Esp, false);
                            break;
                        case DialogLanguage.Esp:
                            mainManager.setLanguage(DialogLanguage.Fra, false);
                            break;
                        case DialogLanguage.Fra:
                            mainManager.setLanguage(DialogLanguage.Rus, false);
                            break;
                        case DialogLanguage.Rus:
                            mainManager.setLanguage(DialogLanguage.Ita, false);
                            break;
                        case DialogLanguage.Ita:
                            mainManager.setLanguage(DialogLanguage.Eng, false);
                            break;
                    }
                    break;
                case 1:
                    // Toggles silent mode and rebuilds so the sound button's texture matches the
                    // new state.
                    mainManager.menuAudioManager.setSilentMode();
                    rebuild();
                    break;
                case 2:
                   // Slot 2 opens the controls menu and slot 3 the restore confirmation popup.
                   moveOutToControls();
                    break;
                case 3:
                    showPopUp();
                    break;
                case 4:
                    moveOutToMenu();
                    break;
            }
        }
    }
    /// <summary>
    /// A restore is attempted only when the license is neither Full nor Demo, IAP is used and a
    /// purchase manager exists; the callback is registered before the request so it is in place
    /// when the store answers.
    /// </summary>
    private void restoreLicense()
    {
        if (mainManager.license != License.Full && mainManager.license != License.Demo && mainManager.usesIAP && mainManager.purchaseManager != null)
        {
            mainManager.purchaseManager.setStoreCallback(completeLicenseRestore);

            // When the request is accepted the menu stays disabled behind the shop talk until
            // completeLicenseRestore runs; otherwise the menu comes back at once.
            if (mainManager.purchaseManager.restoreLicense())
                shopTalk.showMoment(true);
            else
                reactivateMenu();
        }
        else
            reactivateMenu();
    }

    /// <summary>
    /// Store callback: hides the shop talk and gives control back to the menu.
    /// </summary>
    public void completeLicenseRestore()
    {
        shopTalk.showMoment(false);
        reactivateMenu();
    }

    private void showPopUp()
    {
        // Input is turned off and the screen half-faded while the popup is open; closePopUp brings
        // the menu back.
        enabled = false;
        serverFade.halfFadeOut();
        popupMenu.moveMenuIn(Menu.Options);
    }

    internal void closePopUp(bool confirmed)
    {
        // Cancel reactivates the menu directly; confirm runs these checks in order, each reading
        // mainManager.license after the previous step, and ends in restoreLicense, which
        // reactivates the menu itself unless a restore is pending.
        if (confirmed)
        {
            // Develop builds drop the stored license key and step a Full license down to Trial.
            if (mainManager.develop && PlayerPrefs.HasKey("license"))
            {
                PlayerPrefs.DeleteKey("license");
                PlayerPrefs.Save();
            }
            if(mainManager.develop && mainManager.license == License.Full)
            {
                mainManager.setLicense(License.Trial);
            }
            if(mainManager.unlockable && mainManager.license == License.Full)
            {
                mainManager.unlockAllLevels();
            }
            if(mainManager.license == License.Full)
            {
                mainManager.SyncGameFromCloud();
            }
            restoreLicense();
        }
        else
            reactivateMenu();
    }


    private void reactivateMenu()
    {
        // Input comes back and the server fade is faded in fully.
        enabled = true;
        serverFade.completeFadeIn();
    }

    //Movement
    internal void moveMenuIn(Menu sourceMenu)
    {
        // Coming back from controls leaves backMenu alone, so resume still returns to the menu
        // that first opened options.
        if (sourceMenu != Menu.Controls)
            backMenu = sourceMenu;

        padInput.resetInput();
        meshRenderer.enabled = true;
        selectorSpriteManager.meshRenderer.enabled = true;

        // The selector starts on the language button (or parked on touch screens) on every entry.
        resetSelector(0);

        backgroundFader.startFadeIn(null, -1f, 0.2f, 8f);

        startMenu = true;

        // From Main or Game the menu slides down from above, with Game also completing the level
        // fade; from Controls it slides up from below.
        switch (sourceMenu)
        {
            case Menu.Main:
                transform.position = new Vector3(0f, Common.nativeScreenH, 0f);
                iTween.MoveBy(gameObject, moveDownHashTable);
                break;
            case Menu.Game:
                levelFader.completeFadeOut();
                transform.position = new Vector3(0f, Common.nativeScreenH, 0f);
                iTween.MoveBy(gameObject, moveDownHashTable);
                break;
            case Menu.Controls:
                transform.position = new Vector3(0f, -Common.nativeScreenH, 0f);
                iTween.MoveBy(gameObject, moveUpHashTable);
                break;
        }
    }

    private void moveOutToMenu()
    {
        // The current state is saved before the menu leaves.
        mainManager.saveCurrentState();
        enabled = false;
        backgroundFader.startFadeOut(null, 0.8F);

        // The server fade is shut down under the same license condition that allows a restore in
        // restoreLicense.
        if (mainManager.license != License.Full && mainManager.license != License.Demo && mainManager.usesIAP && mainManager.purchaseManager != null)
            serverFade.shutDownFade();

        // The options menu slides up while the previous menu is started with Menu.Controls as its
        // source; Game also gets a half fade-in, and any other backMenu falls back to the main
        // menu.
        iTween.MoveBy(gameObject, moveUpHashTable);
        switch (backMenu)
        {
            case Menu.Game:
                gameMenu.moveMenuIn(Menu.Controls);
                levelFader.halfFadeIn();
                break;
            case Menu.Main:
            default:
                mainMenu.moveMenuIn(Menu.Controls);
                break;
        }
    }

    private void moveOutToControls()
    {
        enabled = false;
        backgroundFader.startFadeOut(null, 0.8F);

        if (mainManager.license != License.Full && mainManager.license != License.Demo && mainManager.usesIAP && mainManager.purchaseManager != null)
            serverFade.shutDownFade();

        // This exit slides down, the opposite of the return from controls, which slides up from
        // below.
        iTween.MoveBy(gameObject, moveDownHashTable);
        controlsMenu.moveMenuIn(Menu.Options);
    }

    private void finalizeMenuMove()
    {
        // Arrival turns input on only after the slide ends; departure just hides both meshes,
        // since the next menu was already started.
        if (startMenu)
        {
            startMenu = false;
            enabled = true;
        }
        else
        {
            meshRenderer.enabled = false;
            selectorSpriteManager.meshRenderer.enabled = false;
        }
    }
}
