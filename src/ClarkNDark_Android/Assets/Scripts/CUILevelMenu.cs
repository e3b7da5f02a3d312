/*
 * Builds and drives one slide of a level-select screen. setUp lays out a grid of level buttons
 * plus a back button from the screen size, and createButtonGrid picks each button's texture from
 * the licence and unlock state. reactOnInput turns hover and press events into selector moves,
 * shop overlays, slide changes or a level load. Up to three instances sit side by side in a shared
 * horizontal container inside a shared vertical container, and iTween moves those containers. On
 * completion iTween calls finalizeMenuMove, which reads startMenu, slideDirection and loadLevel to
 * decide whether to enable this slide, activate a neighbour or load the chosen level; setUp must
 * run before any other method.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CUILevelMenu : CUIManagerButtons
{
	/// <summary>
	/// Draws the single highlight sprite over the hovered button; it lives in its own mesh so it
	/// can be moved by its transform without rebuilding the button grid.
	/// </summary>
	public CUIManagerSprites selectorSpriteManager;
	/// <summary>
	/// Swapped in for both meshes on slide 2 when the grid has two lines, matching the tex_level_03
	/// atlas that createButtonGrid picks in that case.
	/// </summary>
	public Material uiMaterial_secondary;
	public CUIImageFader backgroundFader;
	private float moveSpeedVertical = 0.4f;
	private float moveSpeedHorizontal = 0.6f;
	private float moveDelay = 0.1f;
	private iTween.EaseType moveEase = iTween.EaseType.easeInOutSine;
	/// <summary>
	/// The four tween tables are filled once in setUp and reused for every move; each names
	/// finalizeMenuMove on this object as its completion callback.
	/// </summary>
	private Hashtable moveDownHashTable = new Hashtable();
	private Hashtable moveUpHashTable = new Hashtable();
	private Hashtable moveLeftHashTable = new Hashtable();
	private Hashtable moveRightHashTable = new Hashtable();
	private CUIMainMenu mainMenu;
	private CUIGameMenu gameMenu;
	private CUINextMenu nextMenu;
	private CUIShopMenu shopMenu;
	private CUIHudMenu hudMenu;
	private CUILevelFade levelFader;
	/// <summary>
	/// Neighbouring slides; slide 1 leaves the left one null and slide 3 the right one, and
	/// moveOutSideways and finalizeMenuMove check for null before using them.
	/// </summary>
	private CUILevelMenu levelMenu_R;
	private CUILevelMenu levelMenu_L;
	private CUIAudioManager audioManager;
	private GameObject verticalContainer;
	private GameObject horizontalContainer;
    private Transform vertical_trans;
    private Transform horizontal_trans;
	private Dictionary<string, CUISpriteInfo> selectorTextures;
	private Vector3[] selectPositions;
	private Transform select_trans;
	/// <summary>
	/// Scene index to load once the outgoing tween finishes; -1 means none is queued.
	/// </summary>
	private int loadLevel = -1;
	/// <summary>
	/// 1, 2 or 3 for this slide's position; any other value takes the default branches.
	/// </summary>
	private int levelSlide = 0;
	/// <summary>
	/// Grid button currently showing the shop overlay, or -1 when none does.
	/// </summary>
	private int hoverIndex = -1;
	private int lastButtonHover = -1;
	/// <summary>
	/// Set by moveMenuIn so the next finalizeMenuMove treats the finished tween as an arrival
	/// rather than a departure.
	/// </summary>
	private bool startMenu = false;
	/// <summary>
	/// Where the back button returns to; setBackMenu writes it on all three slides at once.
	/// </summary>
	internal Menu backMenu;
	private SlideDirection slideDirection = SlideDirection.None;
	/// <summary>
	/// Time.time when the long press began, or -1 when no press is being timed.
	/// </summary>
	private float timeInitCheat = -1;
	/// <summary>
	/// Set after a hold longer than five seconds; the next press on a locked level then unlocks up
	/// to it instead of loading it.
	/// </summary>
	private bool isCheating = false;



	/// <summary>
	/// Creates the sprites and lays them out in a grid of buttons. Also positions nav arrows when required.
	/// </summary>
	internal void setUp(CUIManagerMain manager, int slideNumber)
	{
		// Calculate button total and grid layout based on field of view.
		float h2wRatio = Common.nativeScreenW / Common.nativeScreenH;
		int buttonLines = 0;
		int buttonColumns = 0;
		// Example: a 16:9 screen has a ratio of about 1.78, so it gets two lines (10 grid buttons,
		// 11 with back); a 4:3 screen, about 1.33, gets three lines (15 and 16).
		if (h2wRatio > 1.6f)
		{ // If the window is wider than 16:10, there should be two lines of 5 buttons
			buttonLines = 2;
			buttonColumns = 5;
		}
		else
		{ // Otherwise there should be three lines of 5 buttons
			buttonLines = 3;
			buttonColumns = 5;
		}
		int buttonGridCount = buttonLines * buttonColumns + 0;
		int buttonsTotal = buttonGridCount + 1; // for the back button

		manager.levelMenuLines = buttonLines;

		// Get references for adjacent menus
		mainMenu = manager.menuMain;
		gameMenu = manager.menuGame;
		nextMenu = manager.menuNext;
		shopMenu = manager.menuShop;
		hudMenu = manager.menuHud;
		levelFader = manager.levelFader;
		audioManager = manager.menuAudioManager;

		// Select textures:
		levelSlide = slideNumber;
		// Slide 1 links only to the right and slide 3 only to the left; slide 2 and any other
		// number link both ways.
		switch (slideNumber)
		{
			case 1:
				levelMenu_R = manager.menuLevel_B;
				break;
			case 2:
				if (buttonLines < 3)
				{
					uiMaterial = uiMaterial_secondary;
					selectorSpriteManager.uiMaterial = uiMaterial_secondary;
				}
				levelMenu_L = manager.menuLevel_A;
				levelMenu_R = manager.menuLevel_C;
				break;
			case 3:
				levelMenu_L = manager.menuLevel_B;
				break;
			default:
				levelMenu_L = manager.menuLevel_A;
				levelMenu_R = manager.menuLevel_C;
				break;
		}

		// Call inherited set up routine
		// This sets up the indices of key buttons and other important variables needed to create 
		// the button grid and set up the input system.
		setUp(manager, buttonLines, buttonColumns, buttonGridCount, true);

		// This sets the size of the array of sprite areas needed by createButtonGrid
		totalButtonCount = buttonsTotal;

		// Move the play field to be in line with the other menus.
		select_trans = selectorSpriteManager.gameObject.transform;
		// The selector manager must be set up before createButtonGrid adds the selector sprite to
		// it.
		selectorSpriteManager.setUp();
		menuKeyNavigationOn = true;
		// Slides 2 and 3 sit one and two screen widths to the right of slide 1 inside the
		// horizontal container, so a move of one width brings the neighbour into view.
		switch (slideNumber)
		{
			case 2:
				transform.localPosition = new Vector3(Common.nativeScreenW, 0f, 0f);
				break;
			case 3:
				transform.localPosition = new Vector3(2f * Common.nativeScreenW, 0f, 0f);
				break;
		}
        // This slide's parent is the horizontal container and its grandparent the vertical one;
        // all slides share both, so a tween started by any slide moves every slide.
        horizontal_trans = gameObject.transform.parent;
        horizontalContainer = horizontal_trans.gameObject;
        vertical_trans = horizontal_trans.parent;
        verticalContainer = vertical_trans.gameObject;
		// Only slide 1 resets the shared vertical container, parking it one screen height up so
		// moveMenuIn can bring it down into view.
		if (slideNumber == 1)
		{
			vertical_trans.position = new Vector3(0f, Common.nativeScreenH, 0f);
			vertical_trans.rotation = Quaternion.identity;
		}
		
		///////////////
		// Tweening Hash Tables
		moveDownHashTable.Add("name", "moveLevelDown");
		// Moves are relative (iTween.MoveBy): down by one screen height from the parked spot lands
		// at zero, and a later move up or down takes it off screen again. Hashtable.Add throws on
		// a duplicate key, so setUp can run only once per instance.
		moveDownHashTable.Add("y", -Common.nativeScreenH);
		moveDownHashTable.Add("time", moveSpeedVertical);
		moveDownHashTable.Add("delay", moveDelay);
		moveDownHashTable.Add("easetype", moveEase);
		moveDownHashTable.Add("oncomplete", "finalizeMenuMove");
		moveDownHashTable.Add("oncompletetarget", gameObject);
		moveUpHashTable.Add("name", "moveLevelUp");
		moveUpHashTable.Add("y", Common.nativeScreenH);
		moveUpHashTable.Add("time", moveSpeedVertical);
		moveUpHashTable.Add("delay", moveDelay);
		moveUpHashTable.Add("easetype", moveEase);
		moveUpHashTable.Add("oncomplete", "finalizeMenuMove");
		moveUpHashTable.Add("oncompletetarget", gameObject);
		// Each container is initialised once for iTween before any MoveBy is issued on it.
		iTween.Init(verticalContainer);
		moveLeftHashTable.Add("name", "moveLevelLeft");
		moveLeftHashTable.Add("x", -Common.nativeScreenW);
		moveLeftHashTable.Add("time", moveSpeedHorizontal);
		moveLeftHashTable.Add("delay", moveDelay);
		moveLeftHashTable.Add("easetype", moveEase);
		moveLeftHashTable.Add("oncomplete", "finalizeMenuMove");
		moveLeftHashTable.Add("oncompletetarget", gameObject);
		moveRightHashTable.Add("name", "moveLevelRight");
		moveRightHashTable.Add("x", Common.nativeScreenW);
		moveRightHashTable.Add("time", moveSpeedHorizontal);
		moveRightHashTable.Add("delay", moveDelay);
		moveRightHashTable.Add("easetype", moveEase);
		moveRightHashTable.Add("oncomplete", "finalizeMenuMove");
		moveRightHashTable.Add("oncompletetarget", gameObject);
		iTween.Init(horizontalContainer);

		// Only this first pass, with firstBuild true, adds the selector sprite to its manager.
		createButtonGrid(buttonLines, buttonColumns, totalButtonCount, buttonGridCount, true);

		// The background fader is shared by the slides, so only slide 1 sets it up, passing a
		// different value for two and three lines.
		if (backgroundFader != null && slideNumber == 1)
		{
			if (buttonLines == 2)
			{
				backgroundFader.setUp(manager, 3);
			}
			else if (buttonLines == 3)
			{
				backgroundFader.setUp(manager, 2);
			}
		}

		// Turn it off and wait for it to be called.
		meshRenderer.enabled = false;
		selectorSpriteManager.meshRenderer.enabled = false;
		// Disabling the behaviour stops Update until activateMenu or the end of the arrival tween
		// enables it again.
		enabled = false;
	}

	/// <summary>
	/// Regenerates the grid, for example after unlock state changes; it clears the queued level and
	/// the hover index so no stale overlay is restored.
	/// </summary>
	internal void rebuild()
	{
		loadLevel = -1;
		hoverIndex = -1;
		resetButtons();
		clearMesh();
		// firstBuild false reuses the selector sprite already held by selectorSpriteManager.
		createButtonGrid(buttonLines, buttonColumns, totalButtonCount, buttonGridCount, false);
		if (Common.inputDevice == InputDevice.TouchScreen)
		{
			// On touch screens the selector is kept at the back button's entry, whose z of -1000
			// is set in createButtonGrid.
			select_trans.localPosition = selectPositions[backButtonIndex];
		}
	}

	/// <summary>
	/// Builds the grid of level buttons, the selector sprite and the back button.
	/// </summary>
	private void createButtonGrid(int lines, int columns, int buttonsTotal, int buttonsGrid, bool firstBuild)
	{
		// Slide 1 and unknown slides draw buttons from tex_level_01 and the selector from
		// tex_level_02; slides 2 and 3 take both from one atlas.
		switch (levelSlide)
		{
			case 1:
				textures = Common.textureManager.tex_level_01;
				selectorTextures = Common.textureManager.tex_level_02;
				break;
			case 2:
				// Select textures based on number of lines
				if (lines < 3)
					textures = Common.textureManager.tex_level_03; // Start from the left side with this tex set
				else 
					textures = Common.textureManager.tex_level_02; // Start from center with this
				selectorTextures = textures;
				break;
			case 3:
				textures = Common.textureManager.tex_level_02;
				selectorTextures = textures;
				break;
			default:
				textures = Common.textureManager.tex_level_01;
				selectorTextures = Common.textureManager.tex_level_02;
				break;
		}

		// Choose a suitable measurement for the grid cell subdivisions.
		spriteAreas = new CUISpriteArea[buttonsTotal];

		// measurement is based on 1/3 height of widescreen, 3:2 cell configuration
		float measurement = Common.nativeScreenW / (float)(columns *3 + 1);

		// Everything looks weird after turning this into a proper 3x5 grid.
		// Just do some kludging to get things looking how they should.
		float width = measurement * 2f;
		// Offset of the first line from the top. Example: screen height 900, two lines and a unit
		// of 100 give 900/2.3 - 5*50, about 141, so the lines sit at about 141 and 441.
		float height = Common.nativeScreenH / 2.3f - ((float)lines * 3 - 1) * (measurement/2f);

		// Create horizontal positions
		float[] baseHorizontalPos = new float[columns];
		// Each column takes three units, two for the button and one for the gap, after one leading
		// unit. Example: a 1600-wide screen with 5 columns gives a unit of 1600/16 = 100, so
		// buttons are 200 wide at x = 100, 400, 700, 1000 and 1300, ending at 1500.
		for (int i = 0; i < columns; i++)
		{
			baseHorizontalPos[i] = (float)i * measurement * 3 + measurement;
		}

		// Create vertical positions
		float[] baseVerticalPos = new float[lines];
		for (int i = 0; i < lines; i++)
		{
			baseVerticalPos[i] = height + i * measurement * 3;
		}

		CUISpriteInfo forwardButtonSprite = selectorTextures["LevelSelectOver.png"];
		CUISpriteInfo lockSpriteForCalc = textures["LevelLock.png"];
		// Makes the selector outgrow a button by the same ratio its frame outgrows the lock frame;
		// example: frames 240 and 200 wide with buttons 200 wide give a 240-wide selector.
		float selViewScale = width * (forwardButtonSprite.frameW / lockSpriteForCalc.frameW);
		float selViewHeight = (forwardButtonSprite.frameH / forwardButtonSprite.frameW) * selViewScale;
		// The position is multiplied by zero so the sprite sits at its own origin; it is placed by
		// moving select_trans instead.
		CUISpriteArea select = new CUISpriteArea(0, baseHorizontalPos[0] * 0f, baseVerticalPos[0] * 0f,
			selViewScale, selViewHeight,
			forwardButtonSprite.frameX, forwardButtonSprite.frameY,
			forwardButtonSprite.frameW, forwardButtonSprite.frameH, 
			textureSize);
		if (firstBuild)
		{
			selectorSpriteManager.addSprite(select);
			selectorSpriteManager.updateMesh();
		}

		// Fill in the button textures. First, create the button positions.
		selectPositions = new Vector3[buttonsTotal];

		int buttonIndex = -1;
		int thisLevel = 0;
		// Index of the last grid button, used as the forward arrow on slide 1 and on a two-line
		// slide 2.
		int lastLine = buttonGridCount - 1;
		// thisLevel turns a button index into a level index. With 10 grid buttons slide 2 adds 8,
		// so buttons 1 to 8 show levels 9 to 16; slide 3 adds 16, showing level 17 onward from
		// button 1.
		switch (levelSlide)
		{
			case 2:
				thisLevel = thisLevel + (buttonGridCount - 2);
				break;
			case 3:
				thisLevel = thisLevel + (buttonGridCount * 2) - 4;
				break;
			default:
				break;
		}

		for (int ln = 0; ln < lines; ln++)
		{
			for (int c = 0; c < columns; c++)
			{
				// Select the texture for this button from the list of textures based on the keys "LevelXX"
				buttonIndex++;
				int iLevel = buttonIndex + thisLevel;
				CUISpriteInfo bd;
				bool unlocked = true;
				bool inShoppingCart = false;
				string skey = string.Empty;
				
				switch (levelSlide)
				{
					// Slide 1 has no back arrow: button 0 is level 0 and the last button is the
					// forward arrow.
					case 1:
						if (buttonIndex == lastLine)
						{
							skey = "LevelForward";
							bd = textures[skey + "Up.png"];
						}
						else
						{
							// A Trial licence uses the shop key for every level after 0;
							// TrialExtended and Demo use it for levels past levelsFree.
							if (mainManager.license == License.Trial && iLevel > 0) // Only level 0 is free
							{
								skey = "LevelShop";
							}
							else if ((mainManager.license == License.TrialExtended || mainManager.license == License.Demo) && iLevel > mainManager.levelsFree) // Free up to levelsFree
							{
								skey = "LevelShop";
							}
							else
							{
								skey = "Level" + iLevel.ToString();
							}
							// The bounds check keeps levels beyond unlockedLevels locked instead
							// of throwing.
							if (iLevel < mainManager.unlockedLevels.Length && mainManager.unlockedLevels[iLevel])
							{
								bd = textures[skey + "Up.png"];
							}
							else
							{
								if (mainManager.license == License.Trial && iLevel > 0)
								{
									bd = textures["LevelLockShopUp.png"];
									inShoppingCart = true;
								}
								else if ((mainManager.license == License.TrialExtended || mainManager.license == License.Demo) && iLevel > mainManager.levelsFree)
								{
									bd = textures["LevelLockShopUp.png"];
									inShoppingCart = true;
								}
								else
								{
									bd = textures["LevelLock.png"];
								}
								// Locked buttons get a lock face; under trial or demo licences it
								// carries the shop icon, and inShoppingCart marks it for the
								// up-texture choice below.
								unlocked = false;
							}
						}
						break;
					// Slides 2 and 3 use the shop key for every level under any trial or demo
					// licence, not only for those past the free count.
					case 2:
						// Button 0 is the back arrow to the left slide.
						if (buttonIndex == 0)
						{
							skey = "LevelBack";
							bd = textures[skey + "Up.png"];
						}
                        else if (buttonIndex == lastLine && lines < 3)
						{
							// With three lines slide 2 has no forward arrow, so its last button
							// stays a level.
							skey = "LevelForward";
							bd = textures[skey + "Up.png"];
						}
						else
						{
							if (mainManager.license == License.Trial || mainManager.license == License.TrialExtended || mainManager.license == License.Demo)
							{
								skey = "LevelShop";
							}
							else
							{
								skey = "Level" + iLevel.ToString();
							}
							if (iLevel < mainManager.unlockedLevels.Length && mainManager.unlockedLevels[iLevel])
							{
								bd = textures[skey + "Up.png"];
							}
							else
							{
								if (mainManager.license == License.Trial || mainManager.license == License.TrialExtended || mainManager.license == License.Demo)
								{
									bd = textures["LevelLockShopUp.png"];
									inShoppingCart = true;
								}
								else
								{
									bd = textures["LevelLock.png"];
								}
								unlocked = false;
							}
						}
						break;
					case 3:
						if (buttonIndex == 0)
						{
							skey = "LevelBack";
							bd = textures[skey + "Up.png"];
						}
						else
						{
							if (mainManager.license == License.Trial || mainManager.license == License.TrialExtended || mainManager.license == License.Demo)
							{
								skey = "LevelShop";
							}
							else
							{
								skey = "Level" + iLevel.ToString();
							}
							if (iLevel < mainManager.unlockedLevels.Length && mainManager.unlockedLevels[iLevel])
							{
								bd = textures[skey + "Up.png"];
							}
							else
							{
								if (mainManager.license == License.Trial || mainManager.license == License.TrialExtended || mainManager.license == License.Demo)
								{
									bd = textures["LevelLockShopUp.png"];
									inShoppingCart = true;
								}
								else
								{
									bd = textures["LevelLock.png"];
								}
								unlocked = false;
							}
						}
						break;
					default:
						bd = textures[skey];
						break;
				}

				// Name of the texture that restores the button after hover; locked buttons keep
				// their lock face instead of skey's.
				string skeyUp = skey + "Up.png";
				if (!unlocked && !inShoppingCart)
				{
					skeyUp = "LevelLock.png";
				}
				else if (!unlocked)
				{
					skeyUp = "LevelLockShopUp.png";
				}

				// Register the sprites in the manager
				spriteAreas[buttonIndex] = new CUISpriteArea(
					buttonIndex, baseHorizontalPos[c], baseVerticalPos[ln], width, width, // Square buttons
					bd.frameX, bd.frameY, bd.frameW, bd.frameH, 
					textureSize, skeyUp, skey + "Down.png", "LevelShopUp.png");
				// Each grid button stores its up name, skey plus Down.png, and LevelShopUp.png as
				// its over texture, which overShopButton swaps in on hover. Its selector position
				// is shifted left and up by half the selector's extra size so the larger selector
				// is centred on it, with y negated.
				spriteAreas[buttonIndex].touchable = true;

				// Place the over textures in the array of button positions for the overlay sprite.
				selectPositions[buttonIndex] = new Vector3(baseHorizontalPos[c] - (selViewScale - width) / 2.0f, 
					(-baseVerticalPos[ln]) + (selViewHeight - width) / 2.0f, 
				                                           0.0f);
			}

		}
		// And finish up with the back button:
		CUISpriteInfo btnInfo;
		// Controller input uses the button-labelled back texture; every other device uses the
		// plain one.
		switch (Common.inputDevice)
		{
			case InputDevice.TouchScreen:
				btnInfo = textures["MResumeUp.png"];
				break;
			case InputDevice.MouseKey:
				btnInfo = textures["MResumeUp.png"];
				break;
			case InputDevice.Controller:
				btnInfo = textures["MResumeUp_Y.png"];
				break;
			default:
				btnInfo = textures["MResumeUp.png"];
				break;
		}
		// The back button is 1/9.3 of the screen width, keeps its frame's aspect, is centred, and
		// ends a quarter of its height short of the bottom. Example: width 1600 gives about 172.
		float sW = Common.nativeScreenW / 9.3f;
		float sH = (btnInfo.frameH / btnInfo.frameW) * sW;
		float xPos = (Common.nativeScreenW - sW) / 2f;
		float yPos = Common.nativeScreenH - sH - (sH / 4f);
		buttonIndex = backButtonIndex;
		if (Common.inputDevice == InputDevice.Controller)
		{
			spriteAreas[buttonIndex] = new CUISpriteArea(
				buttonIndex, xPos, yPos, sW, sH, 
				btnInfo.frameX, btnInfo.frameY, btnInfo.frameW, btnInfo.frameH, 
				textureSize, "MResumeUp_Y.png", "MResumeOverY.png", "MResumeOver_Y.png");
		}
		else
		{
			spriteAreas[buttonIndex] = new CUISpriteArea(
				buttonIndex, xPos, yPos, sW, sH, 
				btnInfo.frameX, btnInfo.frameY, btnInfo.frameW, btnInfo.frameH, 
				textureSize, "MResumeUp.png", "MResumeOver.png", "MResumeOver.png");
		}
		// The back button's selector slot sits at z -1000 rather than over the button; touch input
		// always uses this slot.
		selectPositions[buttonIndex] = new Vector3(0f, 0f, -1000f);

		// Set selector initial position
		if (Common.inputDevice == InputDevice.TouchScreen)
		{
			select_trans.localPosition = selectPositions[backButtonIndex];
		}
		else
		{
			select_trans.localPosition = selectPositions[0];
		}

		// Add and update buttons in mesh
		for (int i = 0; i < spriteAreas.Length; i++)
		{
			// Added in index order, the same index later passed to modifySpriteUV and
			// changeButton.
			addSprite(spriteAreas[i]);
		}
		updateMesh();
	}

	/// <summary>
	/// Places the selector on cursorPos before the base class resets the rest; on touch screens it
	/// stays at the back button's slot.
	/// </summary>
	protected override void resetSelector(int cursorPos)
	{
		// Hide selector sprite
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

	/// <summary>
	/// justHover true means the cursor moved onto buttonIndex; false means the button was pressed.
	/// </summary>
	protected override void reactOnInput(int buttonIndex, bool justHover)
	{
		if (justHover)
		{
			// Put the cursor on the currently selected button and restore its texture
			if (Common.inputDevice == InputDevice.TouchScreen)
			{
				select_trans.localPosition = selectPositions[backButtonIndex];
			}
			else
			{
				select_trans.localPosition = selectPositions[buttonIndex];
                if (buttonIndex != lastButtonHover)
                {
                    // The hover sound plays only when the cursor reaches a different button.
                    audioManager.playButtonOver(true);
                    lastButtonHover = buttonIndex;
                }

			}

			// Under trial or demo licences the hovered level shows the shop overlay; the previous
			// one is removed first, so at most one button carries it.
			if (mainManager.license == License.Trial || mainManager.license == License.TrialExtended || mainManager.license == License.Demo)
			{
				// If we are in any demo mode, then put the shopping cart overlay on buttons that are locked, except nav
				// Restore any buttons previously covered that the mouse leaves
				if (buttonIndex != hoverIndex && hoverIndex != -1)
				{
					overShopButton(InputState.Up, hoverIndex);
				}

				// Put the shopping cart icon on any button over, except nav and free levels
				if (buttonIndex != backButtonIndex 
					&& !(mainManager.license == License.Trial && levelSlide == 1 && buttonIndex == 0) 
					&& !((mainManager.license == License.TrialExtended || mainManager.license == License.Demo) && (levelSlide == 1 && buttonIndex <= mainManager.levelsFree))
					&& !(levelSlide == 1 && (buttonIndex == buttonGridCount - 1))
					&& !(levelSlide == 2 && buttonLines < 3 && (buttonIndex == buttonGridCount - 1))
					&& !((levelSlide == 2 && buttonIndex == 0) || (levelSlide == 3 && buttonIndex == 0)))
				{
					// Reached for any button except back, the arrows and the free levels; example:
					// TrialExtended with levelsFree 3 on slide 1 skips buttons 0 to 3.
					hoverIndex = buttonIndex;
					overShopButton(InputState.Over, buttonIndex);
				}
			}
		}
		else
		{
			// Navigation is checked before levels, using the same indices createButtonGrid gave
			// the arrows.
			if (buttonIndex == backButtonIndex)
			{
				moveOutToMenu();
			}
			else if (levelSlide == 1 && (buttonIndex == buttonGridCount - 1))
			{
				moveOutSideways(SlideDirection.Left);
			}
            else if (levelSlide == 2 && buttonLines < 3 && (buttonIndex == buttonGridCount - 1))
			{
				moveOutSideways(SlideDirection.Left);
			}
			else if ((levelSlide == 2 && buttonIndex == 0) || (levelSlide == 3 && buttonIndex == 0))
			{
				moveOutSideways(SlideDirection.Right);
			}
			else
			{
				// Calculate the index within the level range to see if this button has been unlocked
				int iLevelName = buttonIndex + 1; // accounts for level 0
				// iLevelName is one more than the level index createButtonGrid used. Example:
				// slide 2 with 10 grid buttons, button 4 gives 4 + 9 = 13, so unlockedLevels[12]
				// is read.
				switch (levelSlide)
				{
					case 2:
						iLevelName = buttonIndex + (buttonGridCount - 1);
						break;
					case 3:
						iLevelName = buttonIndex + (2 * buttonGridCount) - 3;
						break;
					default:
						break;
				}

				// Under Trial only level index 0 is playable; other presses go to the shop when
				// usesIAP is set and do nothing otherwise.
				if (mainManager.license == License.Trial && iLevelName > 1)
				{
					// Only go to the shop when in-app purchases are used
					if (mainManager.usesIAP)
					{
						moveOutToShop();
					}
				}
				else if ((mainManager.license == License.TrialExtended || mainManager.license == License.Demo)
					&& iLevelName > mainManager.levelsFree + 1) // LEVEL 0 IS NOT COUNTED!
				{
					// When the loaded scene index is between 1 and 34, scene 35 is also queued,
					// and finalizeMenuMove loads it once the move to the shop ends.
					if (Application.loadedLevel > 0 && Application.loadedLevel < 35)
					{
						loadLevel = 35;
					}
					moveOutToShop();
				}
				else
				{
					// An unlocked level is queued and loaded after the outgoing tween; a locked
					// one does nothing unless the long-press unlock is armed.
					if (mainManager.unlockedLevels[iLevelName - 1]) // LEVEL 0 IS NOT COUNTED!
					{
						loadLevel = iLevelName;
						moveOutToGame();
					}
					else if (isCheating) // Get us through the first stage!
					{
						mainManager.unlockToLevel(iLevelName - 1);
					}
					// Any level press outside the shop branches uses up the unlock gesture.
					isCheating = false;
				}
			}
		}
	}

	/// <summary>
	/// Swaps a button's UVs between its over and up textures by name, then writes them into the
	/// existing mesh without rebuilding it.
	/// </summary>
	private void overShopButton(InputState state, int buttonIndex)
	{
		CUISpriteInfo bd = state == InputState.Over ? textures[spriteAreas[buttonIndex].overTexture] : textures[spriteAreas[buttonIndex].upTexture];
		spriteAreas[buttonIndex].updateUVs(bd.frameX, bd.frameY, bd.frameW, bd.frameH, textureSize);
		modifySpriteUV(buttonIndex, spriteAreas[buttonIndex]);
	}

	/// <summary>
	/// This is called from other menu scripts in order to show this menu.
	/// </summary>
	internal void showMenu()
	{
		// clear out stale inputs here!!!
		padInput.resetInput();
		// The cursor returns to button 0 each time the slide is shown.
		resetSelector(0);
		meshRenderer.enabled = true;
		selectorSpriteManager.meshRenderer.enabled = true;
		// Restores a button left with the shop overlay from the last time this slide was shown.
		if (hoverIndex != -1)
		{
			overShopButton(InputState.Up, hoverIndex);
		}
	}

	/// <summary>
	/// Kept apart from showMenu so a neighbour can be drawn during the slide but take input only
	/// after the tween completes.
	/// </summary>
	internal void activateMenu()
	{
		enabled = true;
	}

	/// <summary>
	/// This represents the input event that causes the horizontal slide container containing this menu to slide in.
	/// </summary>
	internal void moveMenuIn(Menu sourceMenu)
	{

		// Asks cloud sync to check for newer data whenever a cloud sync manager is set.
		GPGSCloudSync tryCloud = (GPGSCloudSync) CommonCloudGaming.cloudSyncManager;
		if(tryCloud != null){
			tryCloud.CheckForUpdatedCloudData();
		}


		setBackMenu(sourceMenu);
		// Returning from the game skips reloading textures, restarting the background fade and
		// starting the theme.
		if (sourceMenu != Menu.Game)
		{
			Common.textureManager.loadLevelSelectTexturesFromResources();
			backgroundFader.resetSlide();
			backgroundFader.startFadeIn(null, -1f, 0.3f, 8f);
			audioManager.playTheme(true);
		}

		// Make sure selector sprite is visible
		showMenu();
		// Marks the coming tween as an arrival, so finalizeMenuMove enables input instead of
		// hiding this slide.
		startMenu = true;
		switch (levelSlide)
		{
			case 1:
				horizontal_trans.localPosition = new Vector3(0f, 0f, 0f);
				break;
			case 2:
				horizontal_trans.localPosition = new Vector3(Common.nativeScreenW, 0f, 0f);
				break;
			case 3:
				horizontal_trans.localPosition = new Vector3(2f * Common.nativeScreenW, 0f, 0f);
				break;
		}
		// Starts one screen height up and tweens down by the same amount into view.
		vertical_trans.position = new Vector3(0f, Common.nativeScreenH, 0f);
		iTween.MoveBy(verticalContainer, moveDownHashTable);
	}

	/// <summary>
	/// Input stops at once; the theme call is skipped only when returning to the main menu.
	/// </summary>
	private void moveOutToMenu()
	{
		enabled = false;
		if (backgroundFader != null)
		{
			backgroundFader.startFadeOut(null, 8f);
		}
		iTween.MoveBy(verticalContainer, moveUpHashTable);
		switch (backMenu)
		{
			case Menu.Game:
				gameMenu.moveMenuIn(Menu.Level);
				audioManager.playTheme(false);
				break;
			case Menu.Next:
				nextMenu.moveMenuIn(Menu.Level);
				audioManager.playTheme(false);
				break;
			case Menu.Main:
				mainMenu.moveMenuIn(Menu.Level);
				break;
			default: // Should never hit this
				mainMenu.moveMenuIn(Menu.Level);
				audioManager.playTheme(false);
				break;
		}
	}

	/// <summary>
	/// The shop and game exits leave downward, continuing the arrival direction, while the back
	/// button leaves upward.
	/// </summary>
	private void moveOutToShop()
	{
		audioManager.playTheme(false);
		enabled = false;
		if (backgroundFader != null)
		{
			backgroundFader.startFadeOut(null, 8f);
		}
		iTween.MoveBy(verticalContainer, moveDownHashTable);
		shopMenu.moveMenuIn(Menu.Level);
	}
	
	private void moveOutToGame()
	{
		audioManager.playTheme(false);
		enabled = false;
		if (backgroundFader != null)
		{
			backgroundFader.startFadeOut(null, 8f);
		}
		// Only when the player came from a running game is the level fader completed before the
		// new level loads.
		if (backMenu == Menu.Game)
		{
			levelFader.completeFadeOut();
		}
		iTween.MoveBy(verticalContainer, moveDownHashTable);
		hudMenu.moveMenuIn(Menu.Level);
	}

	/// <summary>
	/// Left moves the container left to reveal the right neighbour, and right the reverse; the
	/// neighbour is drawn at once but activated only in finalizeMenuMove.
	/// </summary>
	private void moveOutSideways(SlideDirection direction)
	{
		enabled = false;
		slideDirection = direction;
		switch (direction)
		{
			case SlideDirection.Left:
				if (levelMenu_R != null)
				{
					levelMenu_R.showMenu();
				}
				iTween.MoveBy(horizontalContainer, moveLeftHashTable);
				backgroundFader.slideLeft();
				break;
			case SlideDirection.Right:
                if (levelMenu_L != null)
				{
					levelMenu_L.showMenu();
				}
				iTween.MoveBy(horizontalContainer, moveRightHashTable);
				backgroundFader.slideRight();
				break;
		}
	}

	/// <summary>
	/// Shared completion callback for all four tween tables. It checks startMenu first, then
	/// slideDirection, then loadLevel, so an arrival never triggers a load.
	/// </summary>
	private void finalizeMenuMove()
	{
		if (startMenu)
		{
			startMenu = false;
			enabled = true;
		}
		else
		{
			meshRenderer.enabled = false;
			selectorSpriteManager.meshRenderer.enabled = false;
			if (slideDirection == SlideDirection.Left)
			{
				slideDirection = SlideDirection.None;
				if (levelMenu_R != null)
				{
					levelMenu_R.activateMenu();
				}
			}
			else if (slideDirection == SlideDirection.Right)
			{
				slideDirection = SlideDirection.None;
				if (levelMenu_L != null)
				{
					levelMenu_L.activateMenu();
				}
			}
			else
			{
				// Leaving vertically frees the level-select textures that moveMenuIn loaded.
				Common.textureManager.unloadLevelSelectTexturesFromResources();

				if (loadLevel >= 0)
				{
					// Clears the controller reference before loading and unpauses afterwards;
					// loadLevel goes back to -1 so a later tween does not load again.
					mainManager.setClarkController(null);

					CUICommonHelper.loadLevel(loadLevel, false, false);
					loadLevel = -1;
					Common.pauseGame = false;
				}
			}
		}
	}

	/// <summary>
	/// Writes all three slides because the player may leave from any of them.
	/// </summary>
	private void setBackMenu(Menu sourceMenu)
	{
		if (Common.mainManager.menuLevel_A != null)
		{
			Common.mainManager.menuLevel_A.backMenu = sourceMenu;
		}
		if (Common.mainManager.menuLevel_B != null)
		{
			Common.mainManager.menuLevel_B.backMenu = sourceMenu;
		}
		if (Common.mainManager.menuLevel_C != null)
		{
			Common.mainManager.menuLevel_C.backMenu = sourceMenu;
		}
	}

	/// <summary>
	/// Turns a level index back into a button index by subtracting a per-slide offset, then
	/// restores the up face and makes the button touchable. Example: slide 2 with two lines maps
	/// level 12 to button 4.
	/// </summary>
	internal void unlockLevel(int levelName)
	{
		int index = 0;
		switch (levelSlide)
		{
			case 1:
				index = 0;
				break;
			case 3:
				index = 16;
				break;
			case 2:
				if (buttonLines > 2)
				{
					index = 13;
				}
				else
				{
					index = 8;
				}
				break;
		}
		changeButton(levelName - index, InputState.Up);
		spriteAreas[levelName - index].touchable = true;
	}

	/// <summary>
	/// Unlike rebuild, this drops spriteAreas before regenerating and leaves loadLevel and
	/// hoverIndex as they are.
	/// </summary>
	internal void relockAllLevels()
	{
		resetButtons();
		clearMesh();
		spriteAreas = null;
		createButtonGrid(buttonLines, buttonColumns, totalButtonCount, buttonGridCount, false);
	}

	/// <summary>
	/// After the base update, times a long press for the unlock gesture: the first touch, Tab, or
	/// L3 or LB on the first controller.
	/// </summary>
	internal override void Update()
	{
		base.Update();
		// 0 means no change, 1 a press began, 2 a press ended.
		int touchType = 0;
		switch (Common.inputDevice)
		{
			case InputDevice.TouchScreen:
				if (Input.touchCount > 0)
				{
					if (Input.GetTouch(0).phase == TouchPhase.Began)
					{
						touchType = 1;
					}
					else if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
					{
						touchType = 2;
					}
				}
				break;
			case InputDevice.MouseKey:
				if (Input.GetKeyDown(KeyCode.Tab))
				{
					touchType = 1;
				}
				else if (Input.GetKeyUp(KeyCode.Tab))
				{
					touchType = 2;
				}
				break;
			case InputDevice.Controller:
				if (ControlFreak.GetControllerConnection())
				{
					if (ControlFreak.GetButtonDown(ControllerButton.L3, Player.P01) || ControlFreak.GetButtonDown(ControllerButton.LB, Player.P01))
					{
						touchType = 1;
					}
					else if (ControlFreak.GetButtonUp(ControllerButton.L3, Player.P01) || ControlFreak.GetButtonUp(ControllerButton.LB, Player.P01))
					{
						touchType = 2;
					}
				}
				break;
		}
		switch (touchType)
		{
			case 1:
				timeInitCheat = Time.time;
				break;
			case 2:
				// A release without a recorded press is ignored. Example: press at 10.0 s and
				// release at 16.2 s give 6.2, above 5, which arms isCheating.
				if (timeInitCheat > 0)
				{
					float tic = Time.time - timeInitCheat;
					if (tic > 5f)
					{
						isCheating = true;
					}
					timeInitCheat = -1;
				}
				break;
		}
	}
}
