/*
 * Shows a yes/no confirmation box that slides down from above the screen, either for leaving a
 * level or for a reset/restore, as chosen by popUpMessage. setUp must run first. It wires the game
 * menu, options menu and audio, builds the No, Yes and background quads plus a selector quad, and
 * leaves the component disabled and hidden. moveMenuIn drops the box in with iTween, and a choice
 * in reactOnInput records confirmed and tweens the box on down. finalizeMenuMove runs when each
 * tween ends: it either enables input or hides the box and passes confirmed to the matching menu's
 * closePopUp.
 */
using UnityEngine;
using System.Collections;

public class CUIPopUpMenu : CUIManagerButtons
{
	public CUIManagerSprites selectorSpriteManager;

	public enum PopUpMessage { LeaveLevel, ResetRestore }

	public PopUpMessage popUpMessage = PopUpMessage.ResetRestore;

	private CUIGameMenu gameMenu;
	private CUIOptionsMenu optionsMenu;

	private CUIAudioManager audioManager;

	/// <summary>
	/// Selector offsets per button index, in vertex space with Y negated; the back index holds a
	/// parked position at z -1000.
	/// </summary>
	private Vector3[] selectPositions;
	private Transform select_trans;

	private float moveSpeed = 0.4f;
	private float moveDelay = 0.1f;
	private iTween.EaseType moveEase = iTween.EaseType.easeInOutSine;

	private Hashtable moveDownHashTable = new Hashtable();
	private Hashtable moveUpHashTable = new Hashtable();

	private int lastButtonHover = -1;

	/// <summary>
	/// True while the slide-in tween runs, so finalizeMenuMove can tell the arrival from the exit.
	/// </summary>
	private bool startMenu = false;
	private bool confirmed = false;

	internal void setUp(CUIManagerMain manager)
	{
		int buttonLines = 1;
		int buttonColumns = 2;
		// Two buttons in one row; the grid gets one extra area for the background quad.
		int totalButtons = buttonLines * buttonColumns;

		setUp(manager, buttonLines, buttonColumns, totalButtons, true);

		this.totalButtonCount = totalButtons;

		this.optionsMenu = manager.menuOptions;
		this.gameMenu = manager.menuGame;
		this.audioManager = manager.menuAudioManager;

		this.select_trans = selectorSpriteManager.gameObject.transform;
		
		this.selectorSpriteManager.doNotDuplicateMaterial = true;
		this.selectorSpriteManager.setUp();
		
		this.menuKeyNavigationOn = true;
		
		// Parks the box above the view until moveMenuIn slides it down.
		transform.position = new Vector3(0, Common.nativeScreenH, 0);
		transform.rotation = Quaternion.identity;

		switch (popUpMessage)
		{
			case PopUpMessage.LeaveLevel:

				this.moveDownHashTable.Add("name", "movePopLeaveDown");
				this.moveUpHashTable.Add("name", "movePopLeaveUp");
			
				break;

			case PopUpMessage.ResetRestore:

				this.moveDownHashTable.Add("name", "movePopRestoreDown");
				this.moveUpHashTable.Add("name", "movePopRestoreUp");

				break;
		}

		moveDownHashTable.Add("y", -Screen.height);
		moveDownHashTable.Add("time", moveSpeed);
		moveDownHashTable.Add("delay", moveDelay);
		moveDownHashTable.Add("easetype", moveEase);
		// iTween calls finalizeMenuMove by name on this object when the tween ends.
		moveDownHashTable.Add("oncomplete", "finalizeMenuMove");
		moveDownHashTable.Add("oncompletetarget", gameObject);

		moveUpHashTable.Add("y", Screen.height);
		moveUpHashTable.Add("time", moveSpeed);
		moveUpHashTable.Add("delay", moveDelay);
		moveUpHashTable.Add("easetype", moveEase);
		moveUpHashTable.Add("oncomplete", "finalizeMenuMove");
		moveUpHashTable.Add("oncompletetarget", gameObject);

		iTween.Init(gameObject);

		this.createButtonGrid(buttonLines, buttonColumns, totalButtons + 1, true);

		meshRenderer.enabled = false;
		selectorSpriteManager.meshRenderer.enabled = false;

		this.enabled = false;
	}

	/// <summary>
	/// Rebuilds the quads with firstBuild false, so the selector quad and selectPositions from
	/// setUp are kept.
	/// </summary>
	internal void rebuild()
	{
		resetButtons();

		clearMesh();

		createButtonGrid(buttonLines, buttonColumns, totalButtonCount + 1, false);

		if(Common.inputDevice == InputDevice.Touchscreen)
		{
			this.select_trans.localPosition = this.selectPositions[backButtonIndex];
		}
	}

	private void createButtonGrid(int lines, int columns, int buttonsTotal, bool firstBuild)
	{
		textures = Common.textureManager.tex_popup;
		
		this.spriteAreas = new CUISpriteArea[buttonsTotal];

		//hardcoded
		string nameBG = "PopLeave.png";

		switch(popUpMessage)
		{
			case PopUpMessage.LeaveLevel:

				nameBG = "PopLeave.png";

				break;
			case PopUpMessage.ResetRestore:

				nameBG = "PopRestore.png";

				break;
		}

		CUISpriteInfo bgArea = textures[nameBG];

		// Sizes come from the screen: with nativeScreenH 720 and nativeScreenW 1280, a 600x300
		// background frame becomes 244.8 high and 489.6 wide, with its left edge at x 395.2 and
		// its top at y 165.6.
		float bgHeightScaled = Common.nativeScreenH * 0.34f;
		float bgWidthScaled = (bgArea.frameW/bgArea.frameH)*bgHeightScaled;
		float bgScreenX = (Common.nativeScreenW - bgWidthScaled)/2;
		float bgScreenY = Common.nativeScreenH * 0.23f;

		//hardcoded
		CUISpriteInfo noButton = textures["PopNoUp.png"];

		// The button uses the background's scale factor, so it keeps its art size relative to the
		// box.
		float noHeightScaled = (bgHeightScaled/bgArea.frameH)*noButton.frameH;
		float noWidthScaled = (noButton.frameW/noButton.frameH)*noHeightScaled;

		float spaceScaled = noHeightScaled * 0.18f;

		// No's right edge sits half a gap left of the box centre and Yes starts half a gap right
		// of it, which centres the pair; both hang from the box's bottom edge.
		float noScreenX = bgScreenX + (bgWidthScaled - spaceScaled)/2 - noWidthScaled;
		float yesScreenX = noScreenX + noWidthScaled + spaceScaled;

		float buttonScreenY = bgScreenY + bgHeightScaled;

		int arrayIndex = 0;

		spriteAreas[arrayIndex] = new CUISpriteArea(arrayIndex, 
			noScreenX,
			buttonScreenY,
			noWidthScaled,
			noHeightScaled, 
			noButton.frameX,
			noButton.frameY,
			noButton.frameW,
			noButton.frameH,
			textureSize,
			"PopNoUp.png",
			"PopNoDown.png");
		
		arrayIndex++;

		//hardcoded
		noButton = textures["PopYesUp.png"];
		
		// Yes reuses No's scaled size, so both buttons match.
		spriteAreas[arrayIndex] = new CUISpriteArea(arrayIndex, 
			yesScreenX,
			buttonScreenY,
			noWidthScaled,
			noHeightScaled, 
			noButton.frameX,
			noButton.frameY,
			noButton.frameW,
			noButton.frameH,
			textureSize,
			"PopYesUp.png",
			"PopYesDown.png");
		
		arrayIndex++;

		// The background is the last area, index 2, and carries its frame name for every state.
		spriteAreas[arrayIndex] = new CUISpriteArea(arrayIndex, 
			bgScreenX,
			bgScreenY,
			bgWidthScaled,
			bgHeightScaled, 
			bgArea.frameX,
			bgArea.frameY,
			bgArea.frameW,
			bgArea.frameH,
			textureSize,
			nameBG,
			nameBG,
			nameBG);

		foreach(CUISpriteArea buttonArea in spriteAreas)
		{
			addSprite(buttonArea);
		}
		
		updateMesh();

		//selector

		if(firstBuild)
		{
			//hardcoded
			CUISpriteInfo selectSprite = textures["PopSelector.png"];

			float selectWidthScaled = noWidthScaled;
			float selectHeightScaled = noHeightScaled;

			selectorSpriteManager.addSprite(new CUISpriteArea(0,
			                                                  0,
			                                                  0,
			                                                  selectWidthScaled,
			                                                  selectHeightScaled, 
			                                                  selectSprite.frameX,
			                                                  selectSprite.frameY,
			                                                  selectSprite.frameW,
			                                                  selectSprite.frameH,
			                                                  textureSize));
			
			selectorSpriteManager.updateMesh();

			selectPositions = new Vector3[buttonsTotal];

			// Y is negated to match the quad vertex convention; the height difference term is zero
			// while the selector matches the button size.
			selectPositions[0] = new Vector3(noScreenX, -buttonScreenY + (selectHeightScaled-noHeightScaled)/2 ,0);
			selectPositions[1] = new Vector3(yesScreenX, -buttonScreenY + (selectHeightScaled-noHeightScaled)/2,0);
			
			selectPositions[backButtonIndex] = new Vector3(0, 0, -1000);
		}
	}

	protected override void resetSelector(int cursorPos)
	{
		// On touch screens the selector stays parked, since there is no cursor to show.
		if(Common.inputDevice == InputDevice.Touchscreen)
		{
			this.select_trans.localPosition = this.selectPositions[backButtonIndex];
		}
		else
		{
			this.select_trans.localPosition = this.selectPositions[cursorPos];
		}

		base.resetSelector(cursorPos);
	}

	protected override void reactOnInput(int buttonIndex, bool justHover)
	{
		if(justHover)
		{
			if(Common.inputDevice == InputDevice.Touchscreen)
			{
				this.select_trans.localPosition = this.selectPositions[backButtonIndex];
			}
			else
			{
				this.select_trans.localPosition = this.selectPositions[buttonIndex];

				// The hover sound plays once per change of hovered button, not on every hover
				// report.
				if(lastButtonHover != buttonIndex)
				{
					audioManager.playButtonOver(true);
					lastButtonHover = buttonIndex;
				}
			}
		}
		else
		{
			switch(buttonIndex)
			{
				// No (0) and index 2 cancel; only Yes (1) sets confirmed.
				case 0:

					this.confirmed = false;
					
					moveOutToMenu();
					
					break;

				case 1:

					this.confirmed = true;

					moveOutToMenu();

					break;

				case 2:

					this.confirmed = false;

					moveOutToMenu();

					break;
			}
		}
	}

	internal void moveMenuIn(Menu sourceMenu)
	{
		// Clears stick events latched while hidden so they don't move the cursor on arrival.
		padInput.resetInput();

		meshRenderer.enabled = true;
		
		resetSelector(0);

		selectorSpriteManager.meshRenderer.enabled = true;

		this.startMenu = true;

		transform.position = new Vector3(0, Common.nativeScreenH, 0);

		// The component stays disabled until finalizeMenuMove sees startMenu and turns input on.
		iTween.MoveBy(this.gameObject, moveDownHashTable);
	}

	private void moveOutToMenu()
	{
		// Disabling first stops further input while the box slides out.
		this.enabled = false;

		// Exits with the same downward table as the entry, so the box continues off the bottom.
		iTween.MoveBy(this.gameObject, moveDownHashTable);
	}

	private void finalizeMenuMove()
	{
		if(startMenu)
		{
			startMenu = false;

			this.enabled = true;
		}
		else
		{
			meshRenderer.enabled = false;

			selectorSpriteManager.meshRenderer.enabled = false;
			
			selectorSpriteManager.meshRenderer.enabled = false;

			// confirmed goes to whichever menu opens this kind of pop-up.
			switch(popUpMessage)
			{
				case PopUpMessage.LeaveLevel:

					gameMenu.closePopUp(confirmed);

					break;

				case PopUpMessage.ResetRestore:

					optionsMenu.closePopUp(confirmed);

					break;
			}
		}
	}
}
