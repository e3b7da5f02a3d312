/*
 * Makes sure the game's expansion archive is on the device before play, using a screen with a
 * single download button. setUp builds the button and selector meshes. moveMenuIn slides the panel
 * up, and when the slide ends iTween calls finalizeMenuMove, which runs showDownloadGUI. That
 * method checks for Android, looks up the expansion and main archive paths once, and then either
 * starts connectObb or shows the download button. Pressing the button asks GooglePlayDownloader to
 * fetch the archive and starts the same polling coroutine, which loads the file and either hands
 * over to the main menu or brings the button back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CUIDownloadMenu : CUIManagerButtons
{
    public CUIManagerSprites selectorSpriteManager;
    public CUIImageSprite backgroundSprite;
    public CUIDownloadTalk downloadTalk;

    private CUIMainMenu mainMenu;
    private CUILevelFade menuFade;

    /// <summary>
    /// Selector position for each button index; the entry at backButtonIndex is a point at z -1000,
    /// used whenever no button should look selected (mouse input or a hidden download button).
    /// </summary>
    private Vector3[] selectPositions;
    private Transform select_trans;

    private bool startMenu;
    private bool showDownloadButton;

    private string expPath;
    private string mainPath;
    private string patchPath;

    /// <summary>
    /// Makes the archive path lookup and automatic connect in showDownloadGUI happen only on the
    /// first arrival.
    /// </summary>
    private bool pathSet;
    /// <summary>
    /// Set while connectObb loads the archive, so any other polling coroutine that later finds the
    /// file ends without a second load; it is cleared again on a load error.
    /// </summary>
    private bool loadingStarted;

    private float moveSpeed = 0.4f;
    private float moveDelay = 0.1f;
    private iTween.EaseType moveEase = iTween.EaseType.easeInOutSine;
    private Hashtable moveDownHashTable = new Hashtable();
    private Hashtable moveUpHashTable = new Hashtable();

    /// <summary>
    /// Defaults to on, so debug lines are collected and drawn by OnGUI unless this is set to false.
    /// </summary>
    public bool debug = true;
    protected List<string> debugList = new List<string>();
    protected Player player = Player.P01;




    #region [srart]
    internal void setUp(CUIManagerMain manager)
    {
        // A 1 by 1 grid: the download button is the only real button.
        int lines = 1;
        int column = 1;
        int total = lines * column;
        int re_total = total;


        setUp(manager, lines, column, total, false);
        totalButtonCount = total;

        mainMenu = manager.menuMain;
        menuFade = manager.menuFader;

        select_trans = selectorSpriteManager.gameObject.transform;
        selectorSpriteManager.doNotDuplicateMaterial = true;
        selectorSpriteManager.setUp();

        menuKeyNavigationOn = true;

        // Parks the panel one native screen height up until moveMenuIn repositions it.
        transform.position = new Vector3(0, Common.nativeScreenH, 0);
        transform.rotation = Quaternion.identity;

        // init itween down hashTable
        moveDownHashTable.Add("name", "moveDownloadDown");
        // iTween MoveBy treats y as an offset, so this moves the panel down by one Screen.height.
        // The oncomplete entry calls finalizeMenuMove by name on this object, so renaming that
        // method breaks both moves.
        moveDownHashTable.Add("y", -Screen.height);
        moveDownHashTable.Add("time", moveSpeed);
        moveDownHashTable.Add("delay", moveDelay);
        moveDownHashTable.Add("easetype", moveEase);
        moveDownHashTable.Add("oncomplete", "finalizeMenuMove");
        moveDownHashTable.Add("oncompletetarget", gameObject);

        // init itween up hashTable
        moveUpHashTable.Add("name", "moveDownloadUp");
        moveUpHashTable.Add("y", Screen.height);
        moveUpHashTable.Add("time", moveSpeed);
        moveUpHashTable.Add("delay", moveDelay);
        moveUpHashTable.Add("easetype", moveEase);
        moveUpHashTable.Add("oncomplete", "finalizeMenuMove");
        moveUpHashTable.Add("oncompletetarget", gameObject);

        iTween.Init(gameObject);

        createButtonGrid(lines, column, re_total, true);
        // Meshes stay hidden and the component disabled until moveMenuIn and finalizeMenuMove turn
        // them on.
        meshRenderer.enabled = false;
        selectorSpriteManager.meshRenderer.enabled = false;
        enabled = false;
    }

    /// <summary>
    /// Rebuilds the meshes with the stored grid size; firstBuild false skips the background setup
    /// and keeps the selector sprite added in setUp.
    /// </summary>
    internal void rebuild()
    {
        resetButtons();
        clearMesh();
        createButtonGrid(buttonLines, buttonColumns, totalButtonCount, false);


        // With mouse input, or with no download button showing, the selector is parked at the
        // back-index point instead of resting on the button.
        if (Common.inputDevice == InputDevice.MouseKey || showDownloadButton == false)
        {
            select_trans.localPosition = selectPositions[backButtonIndex];
        }
    }

    private void createButtonGrid(int lines, int columns, int buttonsTotal, bool firstBuild)
    {
        float posX = 0;
        float posY = 0;
        float width = 0;
        float height = 0;

        if (firstBuild)
        {
            // Background takes 1/1.2 of the screen height at a 670:1024 aspect, inset by 1/40 of
            // the width and centred vertically: on a 1024x768 native screen that is 418.75x640 at
            // (25.6, 64).
            height = Common.nativeScreenH / 1.2f;
            width = height / 1024.0f * 670.0f;
            posX = Common.nativeScreenW / 40.0f;
            posY = (Common.nativeScreenH - height) / 2.0f;
            backgroundSprite.setUp(posX, posY, width, height);
            backgroundSprite.showSprite(false);
        }

        textures = Common.textureManager.tex_shop;
        spriteAreas = new CUISpriteArea[buttonsTotal];
        CUISpriteInfo spriteInfo;

        // Download Button
        spriteInfo = textures["DownloadUp.png"];
        // Button width is 1/2.6 of the screen width and its height keeps the texture frame's
        // aspect; its right edge ends 0.1 button widths from the screen edge, and downY is half
        // the screen height plus half the button height.
        float downW = Common.nativeScreenW / 2.6f;
        float downH = spriteInfo.frameH / spriteInfo.frameW * downW;
        float downX = Common.nativeScreenW - downW * 1.1f;
        float downY = Common.nativeScreenH / 2 + downH / 2;

        // Message boxes are bounded by the background's right edge, the button's right edge and
        // the button's y. On a rebuild posX and width are still 0, so leftBorder becomes 0.
        CUIMessageBox.rightBorder = downX + downW;
        CUIMessageBox.leftBorder = posX + width;
        CUIMessageBox.bottomBorder = downY;

        // Selector
        CUISpriteInfo select = textures["MSelectOver.png"];
        // The selector scales by its frame's ratio to the button frame and is centred on the
        // button, with y negated: a frame 10% wider gives selW = 1.1*downW and selX = downX -
        // 0.05*downW.
        float selW = downW * (select.frameW / spriteInfo.frameW);
        float selH = select.frameH / select.frameW * selW;
        float selX = downX - (selW - downW) / 2;
        float selY = -downY + (selH - downH) / 2;
        CUISpriteArea selSprite = new CUISpriteArea(0, 0, 0, selW, selH, select.frameX, select.frameY, select.frameW, select.frameH, textureSize);
        // The selector sprite is added only once; rebuilds keep the existing selector mesh.
        if (firstBuild)
        {
            selectorSpriteManager.addSprite(selSprite);
            selectorSpriteManager.updateMesh();
        }

        // One slot more than the number of buttons; writing at backButtonIndex needs that index to
        // fit this array.
        selectPositions = new Vector3[buttonsTotal + 1];
        selectPositions[backButtonIndex] = new Vector3(0, 0, -1000f);

        int counter = 0;
        spriteAreas[counter] = new CUISpriteArea(counter, downX, downY, downW, downH, spriteInfo.frameX, spriteInfo.frameY, spriteInfo.frameW, spriteInfo.frameH, textureSize, "DownloadUp.png", "DownloadDown.png");
        selectPositions[counter] = new Vector3(selX, selY, 0);


        // set spriteAreas in ChildSpriteManager (from base class)
        for (int index = 0; index < spriteAreas.Length; index++)
        {
            addSprite(spriteAreas[index]);
        }

        updateMesh();
    }




    #endregion

    #region [update]

    /// <summary>
    /// Mouse input keeps the selector parked; other devices move it to the given button before the
    /// base implementation runs.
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
        // A hover, or any input while the download button is hidden, only moves the selector; a
        // press on button 0 is the only action.
        if (justHover || showDownloadButton == false)
        {
            if (Common.inputDevice == InputDevice.MouseKey || showDownloadButton == false)
            {
                select_trans.localPosition = selectPositions[backButtonIndex];
            }
            else
            {
                select_trans.localPosition = selectPositions[buttonIndex];
            }
        }
        else
        {
            switch (buttonIndex)
            {
                // Hiding the button first makes further presses fall into the hover branch; then
                // the fetch starts and connectObb polls for the result.
                case 0: displayDownloadButton(false);
                        GooglePlayDownloader.FetchOBB();
                        StartCoroutine(connectObb()); 
                        break;
            }
        }
    }

    /// <summary>
    /// Starts the panel one screen below and slides it up. The button and selector are shown only
    /// if an earlier visit left showDownloadButton set.
    /// </summary>
    internal void moveMenuIn(Menu sourceMenu)
    {
        padInput.resetInput();

        if (showDownloadButton == true)
        {
            meshRenderer.enabled = true;
            selectorSpriteManager.meshRenderer.enabled = true;
            resetSelector(0);
        }
        startMenu = true;
        transform.position = new Vector3(0, -Common.nativeScreenH, 0);
        iTween.MoveBy(gameObject, moveUpHashTable);
    }


    /// <summary>
    /// The mesh renderers carry the visibility; both branches reset the selector to button 0.
    /// </summary>
    private void displayDownloadButton(bool show)
    {
        showDownloadButton = show;

        if (debug)
        {
            setDebugMessage("DownloadButton Show: " + show);
        }

        // parent animation
        if (show)
        {
            meshRenderer.enabled = true;
            selectorSpriteManager.meshRenderer.enabled = true;
            resetSelector(0);
        }
        else
        {
            meshRenderer.enabled = false;
            selectorSpriteManager.meshRenderer.enabled = false;
            resetSelector(0);
        }
    }

    #endregion

    #region [move]

    /// <summary>
    /// Stops all talk output and disables the panel before it slides down; startMenu is already
    /// false, so finalizeMenuMove takes its departure branch and only hides the meshes.
    /// </summary>
    private void moveOutToMenu()
    {
        if (debug)
        {
            setDebugMessage("DownloadMenu IN");
        }

        downloadTalk.stopLoadingFun();
        downloadTalk.stopMessages();
        backgroundSprite.showSprite(false);
        

        iTween.MoveBy(gameObject, moveDownHashTable);
        menuFade.startFadeIn();
        mainMenu.moveMenuIn(Menu.Credits);
        enabled = false;
    }

    #endregion

    #region [finalize]

    /// <summary>
    /// Runs after either slide. startMenu is true only after moveMenuIn, so arrival enables input,
    /// shows the background and runs the download checks.
    /// </summary>
    private void finalizeMenuMove()
    {
        if (startMenu)
        {
            startMenu = false;
            enabled = true;
            backgroundSprite.showSprite(true);
            showDownloadGUI();

        }
        else
        {
            meshRenderer.enabled = false;
            selectorSpriteManager.meshRenderer.enabled = false;
        }
    }

    #endregion


    #region [GoogleDownload]

    private void showDownloadGUI()
    {
        if (debug)
        {
            setDebugMessage("DownloadMenu show GUI");
        }

        // On any other platform there is nothing to fetch, so only the Android error message is
        // shown.
        if (Application.platform != RuntimePlatform.Android ||  GooglePlayDownloader.RunningOnAndroid() == false)
        {
            downloadTalk.showErrorAndroid(true);
            if (debug)
            {
                setDebugMessage("GooglePlayDownloader needs Android device!");
            }
            return;
        }

        // Build path to Expansion-Files
        try { expPath = GooglePlayDownloader.GetExpansionFilePath(); }
        catch (Exception e) { if (debug) { setDebugMessage(e.Message); } }

        // A lookup that throws is only logged, so a null path and an exception both end in the
        // storage error.
        if (expPath == null)
        {
            downloadTalk.showErrorStorage(true);
            if (debug)
            {
                setDebugMessage("External storage is not available!");
            }
        }
        else
        {
            // External storage is available
            if (debug)
            {
                setDebugMessage("External storage accessable!");
            }

            // Check for .obb files
            if (pathSet == false)
            {
                // Only the first arrival looks up the main and patch paths; the patch path is only
                // logged, and later arrivals reuse the stored mainPath.
                pathSet = true;
                try { mainPath = GooglePlayDownloader.GetMainOBBPath(expPath); } 
                catch (Exception e) { if (debug) { setDebugMessage(e.Message); } }

                try { patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath); }
                catch (Exception e) { if (debug) { setDebugMessage(e.Message); } }

                if (debug)
                {
                    setDebugMessage("Searched for .OBB pathes!");
                    if (expPath != null) { setDebugMessage("EXP: " + expPath); }
                    if (mainPath != null) { setDebugMessage("MAIN: " + mainPath); }
                    if (patchPath != null) { setDebugMessage("PATCH: " + patchPath); }
                }

                // An archive already on storage is connected right away, and the button is not
                // shown.
                if (mainPath != null)
                {
                    StartCoroutine(connectObb());
                }
                
            }

            // Runs on every arrival while no main archive has been found, and offers the manual
            // download.
            if (mainPath == null)
            {
                if (debug)
                {
                    setDebugMessage("Automatic .OBB download failed ??? try to download manually!");
                    setDebugMessage("Download 200MB of game content - use WiFi");
                }
                displayDownloadButton(true);
                downloadTalk.showDownloadStart(true);

            }   
        }
    }


    /// <summary>
    /// Polls every half second, with no time limit, until a main archive path comes back. This
    /// local mainPath hides the field, so the field keeps its first-lookup value.
    /// </summary>
    IEnumerator connectObb()
    {
        if (debug)
        {
            setDebugMessage("Connecting .OBB archive ...");
        }
        string mainPath = null;

        do
        {
            yield return new WaitForSeconds(0.5f);
            if (debug)
            {
                setDebugMessage("Wait for .OBB");
            }

            try { mainPath = GooglePlayDownloader.GetMainOBBPath(expPath); }
            catch (Exception e) { if (debug) { setDebugMessage(e.Message); } }

        } while (mainPath == null);

        // Only one load runs at a time; a coroutine that finds loadingStarted already set ends
        // without loading.
        if(loadingStarted == false)
        {
            loadingStarted = true;
            downloadTalk.startLoadingFun();

			string uri = "file://" + mainPath;
			Debug.Log("downloading " + uri);

			// Reads the local file through Unity's WWW cache-or-download call with version 0 and
			// waits for it to finish.
			WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
			yield return www;

            // On failure the flag is cleared so a new press can retry, and the button and start
            // message come back.
            if (www.error != null)
            {
                if (debug)
                {
                    setDebugMessage("wwww error " + www.error);
                }
                loadingStarted = false;
                downloadTalk.stopLoadingFun();
                displayDownloadButton(true);
                downloadTalk.showDownloadStart(true);
            }
            else
            {
                moveOutToMenu();
            }
        }
    }

    #endregion


    #region [Debug]
    /// <summary>
    /// Draws each collected line in a column 100 pixels from the left on every GUI pass while debug
    /// is on.
    /// </summary>
    private void OnGUI()
    {
        if (debug)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Space(100);
            GUILayout.BeginVertical();

            foreach (string s in debugList)
            {
                GUILayout.Label(s);
            }
            GUILayout.EndVertical();
            GUILayout.EndHorizontal();
        }
    }


    private void setDebugMessage(string meassage)
    {
        // The list is cleared once it holds more than 30 lines, so it never exceeds 31; each line
        // is stamped with Time.time.
        if (debugList.Count > 30)
        {
            debugList.Clear();
        }

        debugList.Add(meassage + " "+Time.time);
    }
    #endregion



}
