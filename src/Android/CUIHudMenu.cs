/*
 * Runs the in-game HUD. It draws a centered menu button and, on touchscreens, a movement cross pad
 * and an action pad, all in one sprite mesh. It slides on and off screen with iTween. moveMenuIn
 * slides the HUD in, and the iTween completion callback finalizeMenuMove unpauses the game and
 * unblocks input. moveOutToMenu pauses the game, slides the HUD down and hands control to the game
 * menu. The gaming, startMenu and backMenu flags carry state between these calls and rebuild.
 */
using UnityEngine;
using System.Collections;

public class CUIHudMenu : CUIManagerButtons 
{	
	private CUIGameMenu gameMenu;
	
	private Vector2 crossCenter;
	private Vector2 interactorCenter;
	
	/// <summary>
	/// Scale passed in at setUp and returned unchanged by getInputAreaScale for whoever maps touch
	/// input onto the pads.
	/// </summary>
	private float inputAreaScale;
	
	private float moveSpeed = 0.4f;
	private float moveDelay = 0.1f;
	private iTween.EaseType moveEase = iTween.EaseType.easeInOutSine;
	private Hashtable moveDownHashTable = new Hashtable();
	private Hashtable moveUpHashTable = new Hashtable();
	/// <summary>
	/// Last applied cross-pad direction; a matching request in setMoveCrossPad skips the UV update.
	/// It starts at None, matching the CNone sprite that createButtonGrid draws.
	/// </summary>
	private RelativeDirection storedCrossDirection = RelativeDirection.None;
	private InteractionButtonState storedInteractorState;
	
	private bool startMenu;
	private bool gaming;
	
	internal Menu backMenu;
	
	/// <summary>
	/// Starts true, so button presses are ignored until the first slide-in finishes in
	/// finalizeMenuMove.
	/// </summary>
	internal bool blockInputReaction = true;
	
	
	
	/// <summary>
	/// Sets up a one-by-one grid but builds one sprite for mouse or controller input and three for
	/// touch input, the extra two being the pads. Because of that, sprite indices 1 and 2 exist
	/// only in the touchscreen layout.
	/// </summary>
	internal void setUp(CUIManagerMain manager, float inputScale) 
	{
		int textureSize = 1;
		
		int buttonCount;
		if(Common.inputDevice == InputDevice.TouchScreen)
		{
			buttonCount = 3;
		}
		else
		{
			buttonCount = 1;
		}

		int mainButtonLines = 1;
		int mainButtonColumns = 1;
		
		setUp(manager, textureSize, mainButtonLines, mainButtonColumns, false);
		
		totalButtonCount = mainButtonColumns;
		
		backButtonIndex = 0;
		
		isHud = true;
		
		gameMenu = manager.menuGame;
		
		inputAreaScale = inputScale;
		
		// Starts one native screen height above the origin, so the HUD is off screen until
		// moveMenuIn moves it.
		transform.position = new Vector3(0, Common.nativeScreenH, 0);
		transform.rotation = Quaternion.identity;
		
		
        // Both tween tables move by a whole screen height and call finalizeMenuMove on this object
        // when done. That callback tells a slide-in from a slide-out by the startMenu flag.
        moveDownHashTable.Add("name", "moveHudDown");
        moveDownHashTable.Add("y", -Screen.height);
		moveDownHashTable.Add("time", moveSpeed);
		moveDownHashTable.Add("delay", moveDelay);
		moveDownHashTable.Add("easetype", moveEase);
		moveDownHashTable.Add("oncomplete", "finalizeMenuMove");
		moveDownHashTable.Add("oncompletetarget", this.gameObject);
		
        moveUpHashTable.Add("name", "moveHudUp");
        moveUpHashTable.Add("y", Screen.height);
		moveUpHashTable.Add("time", moveSpeed);
		moveUpHashTable.Add("delay", moveDelay);
		moveUpHashTable.Add("easetype", moveEase);
		moveUpHashTable.Add("oncomplete", "finalizeMenuMove");
		moveUpHashTable.Add("oncompletetarget", this.gameObject);
		
		iTween.Init(this.gameObject);
		
		createButtonGrid(mainButtonLines, mainButtonColumns, buttonCount, true);
		
		// Hidden and with updates off until moveMenuIn shows it.
		meshRenderer.enabled = false;
		enabled = false;
	}
	
	
	/// <summary>
	/// Rebuilds the sprites for the current input device, keeping the existing grid dimensions.
	/// While gaming, updates stay on only for non-touch devices, and a touchscreen instead waits
	/// for the scene connection again.
	/// </summary>
	internal void rebuild()
	{
		int buttonCount;
		if(Common.inputDevice == InputDevice.TouchScreen)
		{
			buttonCount = 3;
		}
		else
		{
			buttonCount = 1;
		}
		
		resetButtons();
		clearMesh();
		createButtonGrid(buttonLines, buttonColumns, buttonCount, false);
		
		if(gaming && Common.inputDevice != InputDevice.TouchScreen)
		{
			enabled = true;
		}
		else if(gaming)
		{
			StartCoroutine(mainManager.waitForSceneConnection());
			enabled = false;
		}
		else
		{
			enabled = false;
		}
	}
	
	
	/// <summary>
	/// Index 0 is always the menu button; indices 1 and 2 are the cross pad and the action pad,
	/// added only when buttonsTotal is above one. Both pads are marked untouchable, so taps on them
	/// do not reach reactOnInput as button presses.
	/// </summary>
	private void createButtonGrid(int lines, int columns, int buttonsTotal, bool firstBuild) 
	{
		textures = Common.textureManager.tex_hud;
		
		spriteAreas = new CUISpriteArea[buttonsTotal];
		
		
		CUISpriteInfo sprite;
		switch(Common.inputDevice)
		{
		case InputDevice.TouchScreen:
			sprite = textures["MMenuUp.png"];
			break;
		case InputDevice.MouseKey:
			sprite = textures["MMenuUp.png"];
			break;
		case InputDevice.Controller:
			sprite = textures["MMenuUp_Y.png"];
			break;
		default:
			sprite = textures["MMenuUp.png"];
			break;
		}
				
		// Button width is a sixteenth of the native width, and the height keeps the sprite's
		// aspect. With a native width of 1280 this gives w = 80, x = 600 and y = 4, and y becomes
		// about 22.3 when saveTVFrame adds 1280/70.
		float w = Common.nativeScreenW / 16.0f;
		float h = ((float)sprite.frameH / (float)sprite.frameW) * w;
		float x = (Common.nativeScreenW - w) / 2.0f;
		float y = w / 20.0f;
		if(Common.saveTVFrame)
		{
			y += (Common.nativeScreenW / 70.0f);
		}
		
		int count = 0;
		if(Common.inputDevice == InputDevice.Controller)
		{
			spriteAreas[count] = new CUISpriteArea(count, x, y, w, h, sprite.frameX, sprite.frameY, sprite.frameW, sprite.frameH, textureSize, "MMenuUp_Y.png", "MMenuUp_Y.png");
		}
		else
		{
			spriteAreas[count] = new CUISpriteArea(count, x, y, w, h, sprite.frameX, sprite.frameY, sprite.frameW, sprite.frameH, textureSize, "MMenuUp.png", "MMenuUp.png");
		}
		
		
		if(buttonsTotal > 1)
		{
			// Create the movement gamepad depiction
			float padW = Common.nativeScreenW / 5.0f;
			// The pad rectangle is built with these two values swapped: y becomes its left edge
			// and x its top edge. For a 1280x720 native screen, padW = 256, so the left edge is
			// about 18.3 and the top edge is 361.6.
			x = (Common.nativeScreenH - padW * 1.4f);
			y = padW / 14.0f;
			// The center is flipped against the screen height so it is measured from the bottom
			// edge. In the 1280x720 example this gives about (146.3, 230.4).
			crossCenter = new Vector2(y + padW/2.0f, Common.nativeScreenH - (x + padW/2.0f));
			count += 1;
			sprite = textures["CNone.png"];
			spriteAreas[count] = new CUISpriteArea(count, y, x, padW, padW, sprite.frameX, sprite.frameY, sprite.frameW, sprite.frameH, textureSize);
			spriteAreas[count].touchable = false;
			
			
			
			// Create the action gamepad depiction
			float actionPadW = Common.nativeScreenW / 5.0f;
			x = Common.nativeScreenW - actionPadW * 1.1f;
			y = Common.nativeScreenH - actionPadW * 1.2f;
			// Same bottom-origin flip, here taken against Screen.height rather than the native
			// height.
			interactorCenter = new Vector2(x + actionPadW/2.0f, Screen.height - (y + actionPadW/2.0f));
			count += 1;
			sprite = textures["ANone.png"];
			spriteAreas[count] = new CUISpriteArea(count, x, y, actionPadW, actionPadW, sprite.frameX, sprite.frameY, sprite.frameW, sprite.frameH, textureSize);
			spriteAreas[count].touchable = false;
		}
		
		foreach(CUISpriteArea s in spriteAreas)
		{
			addSprite(s);
		}
		
		updateMesh();
	}
	
	
	/// <summary>
	/// Returns the cross-pad center at index 0 and the action-pad center at index 1.
	/// </summary>
	internal Vector2[] getInputCenters()
	{
		Vector2[] a = new Vector2[2];
		a[0] = crossCenter;
		a[1] = interactorCenter;
		return a;
	}
	
	internal float getInputAreaScale()
	{
		return inputAreaScale;
	}
	
	
	/// <summary>
	/// On show, only non-touch devices get their updates turned back on; touchscreens keep the
	/// component disabled.
	/// </summary>
	internal void hideMenu(bool hide)
	{
		if(hide)
		{
			enabled = false;
			meshRenderer.enabled = false;
		}
		else
		{
			if(Common.inputDevice != InputDevice.TouchScreen)
			{
				enabled = true;
			}
			meshRenderer.enabled = true;
		}
		
	}
	
	
	internal void blockInput(bool block)
	{
		blockInputReaction = block;
	}
	
	
	/// <summary>
	/// Hover events and presses made while input is blocked are ignored. A press on index 0 or 1
	/// leaves the HUD for the game menu.
	/// </summary>
	protected override void reactOnInput(int buttonIndex, bool justHover) 
	{
		if(!blockInputReaction && !justHover)
		{
			switch(buttonIndex)
			{
			case 0:
			case 1:
				moveOutToMenu();
				break;
			}
		}
	}
	
	
	
	/// <summary>
	/// Assumes the touchscreen layout, since it rewrites sprite index 2. Repeating the stored state
	/// leaves the mesh untouched.
	/// </summary>
	internal void setInteractionButton(InteractionButtonState state)
	{
		if(state != storedInteractorState)
		{
			storedInteractorState = state;
			
			CUISpriteInfo sprite;
			switch(state)
			{
			case InteractionButtonState.GrappleUpActive:
				sprite = textures["AGrappleBoxDown.png"];
				break;
			case InteractionButtonState.GrappleUpPassive:
				sprite = textures["AGrappleBoxUp.png"];
				break;
			case InteractionButtonState.GrappleDownActive:
				sprite = textures["AReleaseBoxDown.png"];
				break;
			case InteractionButtonState.GrappleDownPassive:
				sprite = textures["AReleaseBoxUp.png"];
				break;
			default:
				sprite = textures["ANone.png"];
				break;
			}
		
			spriteAreas[2].updateUVs(sprite.frameX, sprite.frameY, sprite.frameW, sprite.frameH, textureSize);
			modifySpriteUV(2, spriteAreas[2]);
		}
	}
	
	
	/// <summary>
	/// Assumes the touchscreen layout, since it rewrites sprite index 1, the cross pad.
	/// </summary>
	internal void setMoveCrossPad(RelativeDirection direction)
	{
		if(direction != storedCrossDirection)
		{
			storedCrossDirection = direction;
			
			CUISpriteInfo sprite;
			switch(direction)
			{
			case RelativeDirection.None:
				sprite = textures["CNone.png"];
				break;
			case RelativeDirection.Up:
				sprite = textures["CForward.png"];
				break;
			case RelativeDirection.Down:
				sprite = textures["CBack.png"];
				break;
			case RelativeDirection.Right:
				sprite = textures["CRight.png"];
				break;
			case RelativeDirection.Left:
				sprite = textures["CLeft.png"];
				break;
			default:
				sprite = textures["ANone.png"];
				break;
			}
		
			spriteAreas[1].updateUVs(sprite.frameX, sprite.frameY, sprite.frameW, sprite.frameH, textureSize);
			modifySpriteUV(1, spriteAreas[1]);
		}
	}
	
	
	/// <summary>
	/// Clears pending pad input before showing. startMenu marks this move as a slide-in, so
	/// finalizeMenuMove will unpause the game and unblock input.
	/// </summary>
	internal void moveMenuIn(Menu sourceMenu)
	{
		
		padInput.resetInput();
		
		hideMenu(false);
		startMenu = true;
		gaming = true;
		
		backMenu = sourceMenu;
		
		// Coming from InitSurvey, Level or Next, the HUD drops in from above. From any other menu
		// it rises from below.
		if(sourceMenu == Menu.InitSurvey || sourceMenu == Menu.Level || sourceMenu == Menu.Next)
		{
			transform.position = new Vector3(0, Common.nativeScreenH, 0);
			iTween.MoveBy(this.gameObject, moveDownHashTable);
		}
		else
		{
			transform.position = new Vector3(0, -Common.nativeScreenH, 0);
			iTween.MoveBy(this.gameObject, moveUpHashTable);
		}
	}

	/// <summary>
	/// Input is blocked and the game paused before the tween starts. startMenu stays false, so
	/// finalizeMenuMove takes the slide-out branch.
	/// </summary>
	internal void moveOutToMenu()
	{
		blockInputReaction = true;
		enabled = false;
		gaming = false;
		Common.pauseGame = true;
		mainManager.setContollerActivity(false);
		iTween.MoveBy(this.gameObject, moveDownHashTable);
		gameMenu.moveMenuIn(Menu.Hud);
	}
	
	
	
	/// <summary>
	/// Runs when either tween completes. The slide-in branch can start the scene-connection wait
	/// only after the move has finished.
	/// </summary>
	private void finalizeMenuMove()
	{
		if(startMenu)
		{
			startMenu = false;
			Common.pauseGame = false;
			blockInputReaction = false;
			if(Common.inputDevice != InputDevice.TouchScreen)
			{
				enabled = true;
			}
			StartCoroutine(mainManager.waitForSceneConnection());
		}
		else
		{
			// After a slide-out the mesh is hidden, unless the source menu was Next. In that case
			// the mesh stays visible and backMenu is reset to Hud.
			if(backMenu != Menu.Next)
			{
				meshRenderer.enabled = false;
			}
			else
			{
				backMenu = Menu.Hud;
			}
		}
	}
	
}
