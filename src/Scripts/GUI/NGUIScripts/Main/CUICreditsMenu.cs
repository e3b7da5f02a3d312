/*
 * Shows scrolling credits with one back button and a selector highlight, as a menu that slides
 * down from above. setUp prepares the iTween hashtables, the selector sprite and, on the first
 * build, three credit images sized from native width. moveMenuIn resets the credits holder below
 * the view and starts the slide. After the slide, finalizeMenuMove shows the images and enables
 * Update, which scrolls the holder upward until a limit. Back hides the images, slides up and
 * returns to the main or game menu based on backMenu.
 */
using System.Collections;
using UnityEngine;

public class CUICreditsMenu : CUIManagerButtons {

    float moveSpeed = 0.4f;
    float moveDelay = 0.1f;
    CUIMainMenu mainMenu;
    CUIGameMenu gameMenu;
    CUILevelFade levelFader;

    /// <summary>
    /// Indexed by button index. An extra entry at backButtonIndex holds a parked selector position
    /// at z = -1000.
    /// </summary>
    Vector3[] selectPositions;
    Transform select_trans;

    public CUIManagerSprites selectorSpriteManager;
    iTween.EaseType moveEase = iTween.EaseType.easeInOutSine;
    bool startMenu;
    Hashtable moveDownHashTable = new Hashtable();
    Hashtable moveUpHashTable = new Hashtable();

    internal Menu backMenu;

    public CUIImageSprite creditsSpriteA, creditsSpriteB, creditsSpriteC, logoSprite;
    public Transform creditsHolder;

    float scrollLength, screenRatio;

	internal void setUp ( CUIManagerMain manager){


        // A single button; unlike the controls menu, no extra back slot is added to spriteAreas.
        int lines = 1, columns = 1, buttonsTotal = lines * columns;

        setUp(manager, lines, columns, buttonsTotal, false);

        totalButtonCount = buttonsTotal; 

        mainMenu = manager.menuMain;
        gameMenu = manager.menuGame;

        levelFader = mainManager.levelFader;

        select_trans = selectorSpriteManager.gameObject.transform;
        // Set before selectorSpriteManager.setUp, which it is meant to affect.
        selectorSpriteManager.doNotDuplicateMaterial = true;
        selectorSpriteManager.setUp();

        menuKeyNavigationOn = true;


        transform.position = new Vector3(0f, Common.nativeScreenH, 0f);
        transform.rotation = Quaternion.identity;

        // Used only by the scroll limit in Update.
        screenRatio = Common.nativeScreenW/Common.nativeScreenH; 

        moveDownHashTable.Add("name", "moveCreditsDown");
        moveDownHashTable.Add("y", -Screen.height);
        moveDownHashTable.Add("time", moveSpeed);
        moveDownHashTable.Add("delay", moveDelay);
        moveDownHashTable.Add("easetype", moveEase);
        moveDownHashTable.Add("oncomplete", "finalizeMenuMove");
        moveDownHashTable.Add("oncompletetarget", gameObject);

        moveUpHashTable.Add("name", "moveCreditsUp");
        moveUpHashTable.Add("y", Screen.height);
        moveUpHashTable.Add("time", moveSpeed);
        moveUpHashTable.Add("delay", moveDelay);
        moveUpHashTable.Add("easetype", moveEase);
        moveUpHashTable.Add("oncomplete", "finalizeMenuMove");
        moveUpHashTable.Add("oncompletetarget", gameObject);

        iTween.Init(gameObject);

        createButtonGrid(lines, columns, buttonsTotal, true);
        meshRenderer.enabled = false;
        selectorSpriteManager.meshRenderer.enabled = false;
        this.enabled = false;


    }

    internal void rebuild()
    {
        resetButtons();
        clearMesh();
        createButtonGrid(buttonLines, buttonColumns, totalButtonCount, false);
   
        // With touch input, the selector stays at the parked position after a rebuild.
        if (Common.inputDevice == InputDevice.TouchScreen)
        {
            select_trans.localPosition = selectPositions[backButtonIndex];
        }
        
    }

	void createButtonGrid(int lines, int columns, int buttonsTotal, bool firstBuild)
    {

        textures = Common.textureManager.tex_shop ; 
        spriteAreas = new CUISpriteArea[buttonsTotal];

		CUISpriteInfo back = textures["ShopBackUp.png"];

        // Back height is native height / 6.4 with width from the sprite's aspect. It leaves a gap
        // of 0.2 widths to the right edge (x = W − 1.2w) and sits at y = H − 1.5h.
        float heightBack = Common.nativeScreenH / 6.4f;
        float widthBack = back.frameW / back.frameH * heightBack;
        float xPosBack = Common.nativeScreenW - widthBack * 1.2f;
        float yPosBack = Common.nativeScreenH - heightBack * 1.5f;

        CUISpriteInfo select = textures["ShopSelectOver.png"];

        float widthMark = widthBack;
        float heightMark = heightBack;

        CUISpriteArea mark = new CUISpriteArea(0, 0f, 0f, widthMark, heightMark, select.frameX, select.frameY, select.frameW, select.frameH, textureSize);
        // The selector mesh persists across rebuilds, so its sprite is added only on the first
        // build.
        if (firstBuild)
        {
            selectorSpriteManager.addSprite(mark);
            selectorSpriteManager.updateMesh();
         }

        selectPositions = new Vector3[buttonsTotal + 1];
        selectPositions[backButtonIndex] = new Vector3(0f, 0f, -1000f);

        int index = 0;

		spriteAreas[index] = new CUISpriteArea(index, xPosBack, yPosBack, widthBack, heightBack, back.frameX, back.frameY, back.frameW, back.frameH, textureSize, "ShopBackUp.png", "ShopBackDown.png");
        // The selector's y is the negated sprite-area y.
        selectPositions[index] = new Vector3(xPosBack, -yPosBack, 0f);
        
       
        for (int s = 0; s < spriteAreas.Length; s++)
        {
            addSprite(spriteAreas[s]);
        }

        updateMesh();

        // The credit images are created only once. Example: W = 1920 gives partWidth 960,
        // partWidthA 3840 and partHeightA 1920. A is placed at y 0 and B at y 3840, so
        // scrollLength = 5760. C is 3/4 of the back width with a 580/256 aspect, placed half a
        // back height beyond the back button.
        if (firstBuild)
        {
            float partWidth = Common.nativeScreenW / 2f;

            float partWidthA = partWidth / 512f * 2048f;
            float partHeightA = partWidth / 512f * 1024f;
            
            float topScreenBorder = Common.nativeScreenW / 10f;

            float partYPositionA = 0f;
            float partYPositionB = partWidthA;


            scrollLength = partHeightA + partWidthA;

            float partWidthC = widthBack * 3f / 4f;
            float partHeightC = partWidthC / 256f * 580f;

            float partXPositionC = xPosBack + (widthBack - partWidthC) / 2f;
            float partYPositionC = yPosBack - partHeightC - heightBack / 2f;

            creditsSpriteA.setUp(topScreenBorder, partYPositionA, partWidth, partWidthA);
            creditsSpriteB.setUp(topScreenBorder, partYPositionB, partWidth, partHeightA);
            creditsSpriteC.setUp(partXPositionC, partYPositionC, partWidthC, partHeightC);
            creditsSpriteA.showSprite(false);
            creditsSpriteB.showSprite(false);
            creditsSpriteC.showSprite(false);
        }
    }


    protected override void resetSelector(int cursorPos)
    {
        // With touch input, the selector is parked instead of following the cursor.
        if (Common.inputDevice == InputDevice.TouchScreen)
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

        if (justHover)
        {
            if (Common.inputDevice == InputDevice.TouchScreen)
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
    /// The holder is put back at −nativeScreenH so each visit scrolls from the start.
    /// </summary>
    internal void moveMenuIn(Menu sourceMenu)
    {
        backMenu = sourceMenu;
        padInput.resetInput();
        meshRenderer.enabled = true;
        selectorSpriteManager.meshRenderer.enabled = true;
        resetSelector(0);

        startMenu = true;
        creditsHolder.position = new Vector3(0f, -Common.nativeScreenH, 0f);

		transform.position = new Vector3(0f, Common.nativeScreenH, 0f);

        iTween.MoveBy(gameObject, moveDownHashTable);

    }

    /// <summary>
    /// The images are hidden before the slide. Returning to the game also half-fades the level. The
    /// component is disabled last, which stops the scroll.
    /// </summary>
    void moveOutToMenu()
    {
        creditsSpriteA.showSprite(false);
        creditsSpriteB.showSprite(false);
        creditsSpriteC.showSprite(false);
        iTween.MoveBy(gameObject, moveUpHashTable);

        switch (backMenu)
        {
            case Menu.Main:
                mainMenu.moveMenuIn(Menu.Credits);
                break;

            case Menu.Game:
                levelFader.halfFadeIn();
                gameMenu.moveMenuIn(Menu.Credits);
                break;


            default:
                mainMenu.moveMenuIn(Menu.Credits);
                break;
        }
        this.enabled = false;
    }

    /// <summary>
    /// After a slide-in, input and images are turned on. After a slide-out, only the meshes are
    /// hidden.
    /// </summary>
    void finalizeMenuMove()
    {
        if (startMenu)
        {
            startMenu = false;
            this.enabled = true;
            creditsSpriteA.showSprite(true);
            creditsSpriteB.showSprite(true);
            creditsSpriteC.showSprite(true);
        }

        else
        {
            meshRenderer.enabled = false;
            selectorSpriteManager.meshRenderer.enabled = false;
        }
    }

    /// <summary>
    /// Runs the base update first, then scrolls at 100 units per second. Example: H = 1080 and
    /// ratio 16:9 (1.78/ratio ≈ 1.0012) give a limit ≈ −913.7, so scrolling stops once y reaches ≈
    /// 4846 (5760 − 913.7). Starting from −1080, that takes about 59 s.
    /// </summary>
    internal override void Update()
    {
     

        base.Update();

        if (creditsHolder.position.y - scrollLength < -Common.nativeScreenH*0.847f / (1.78f / screenRatio))
        {
            creditsHolder.position = new Vector3(0f, creditsHolder.position.y + Time.deltaTime * 100f, 0f);
        }
    }

}
