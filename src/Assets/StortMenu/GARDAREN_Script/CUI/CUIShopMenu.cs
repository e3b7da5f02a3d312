/*
 * Runs the shop screen: a slide-in panel with a Back button, plus a Buy button above it when a
 * purchase is available or the license is Demo. It also manages gradient, price and offer sprites,
 * a price label drawn in OnGUI, and dialog lines from CUIShopTalk. moveMenuIn loads the shop
 * textures, connects the store and slides the panel down. The purchase manager reports back
 * through setPurchaseReady, setPurchaseMessage and setReceiptMessage, which rebuild the buttons,
 * update dialogs and fades, and may leave after a thanks message. moveOutToMenu tears this down,
 * slides the panel up and hands control to the menu stored in backMenu; finalizeMenuMove then
 * unloads the textures.
 */
using UnityEngine;
using System.Collections;

public class CUIShopMenu : CUIManagerButtons
{
	public CUIManagerSprites selectorSpriteManager;
	public CUIImageSprite gradientSprite;
	public CUIImageSprite priceSprite;
	public CUIImageSprite offerSprite;
	public CUIShopTalk shopTalk;
	public CUIAudioManager audioManager;
	public CUILevelFade serverFade;

	public bool useAlternativeFont = false;

	private CUIMainMenu mainMenu;
	private CUILevelMenu levelMenu;

	private CUIImageSlideShow backgroundSlideShow;

	private IPurchase purchaseManager;

	private Vector3[] selectPositions;
	private Transform select_trans;

	private GUIStyle textStyle;
	private Rect textBox;

	/// <summary>
	/// Set when a Buy press starts a purchase and cleared when a receipt or error arrives.
	/// </summary>
	internal bool ongoingPurchase = false;

	private bool specialOffer = false;
	/// <summary>
	/// Set by setPurchaseReady; together with a Demo license it decides whether the Buy button
	/// exists and whether the promo and price show.
	/// </summary>
	private bool readyToBuy = false;

	private bool startMenu = false;

	private float moveSpeed = 0.4f;
	private float moveDelay = 0.1f;
	private iTween.EaseType moveEase = iTween.EaseType.easeInOutSine;

	private Hashtable moveDownHashTable = new Hashtable();
	private Hashtable moveUpHashTable = new Hashtable();

	private int lastButtonHover = -1;

	internal Menu backMenu;

	private string price = ". . . . .";

	internal void setUp(CUIManagerMain manager)
	{
		int buttonLines = 1;

		// readyToBuy starts false, so a non-Demo shop begins with Back alone and gains Buy through
		// rebuild.
		if(this.readyToBuy || manager.license == License.Demo)
		{
			buttonLines = 2;
		}
		else
		{
			buttonLines = 1;
		}

		int buttonColumns = 1;
		int totalButtons = buttonLines * buttonColumns;

		int buttonEntries = totalButtons;

		setUp(manager, buttonLines, buttonColumns, totalButtons, false);

		this.totalButtonCount = totalButtons;

		this.mainMenu = manager.menuMain;
		this.levelMenu = manager.menuLevel_A;

		this.audioManager = manager.menuAudioManager;

		this.purchaseManager = manager.purchaseManager;

		this.select_trans = selectorSpriteManager.gameObject.transform;

		this.selectorSpriteManager.setUp();

		this.menuKeyNavigationOn = true;

		transform.position = new Vector3(0, Common.nativeScreenH, 0);
		transform.rotation = Quaternion.identity;
		
		moveDownHashTable.Add("name", "moveShopDown");
		moveDownHashTable.Add("y", -Screen.height);
		moveDownHashTable.Add("time", moveSpeed);
		moveDownHashTable.Add("delay", moveDelay);
		moveDownHashTable.Add("easetype", moveEase);
		moveDownHashTable.Add("oncomplete", "finalizeMenuMove");
		moveDownHashTable.Add("oncompletetarget", gameObject);
		
		moveUpHashTable.Add("name", "moveShopUp");
		moveUpHashTable.Add("y", Screen.height);
		moveUpHashTable.Add("time", moveSpeed);
		moveUpHashTable.Add("delay", moveDelay);
		moveUpHashTable.Add("easetype", moveEase);
		moveUpHashTable.Add("oncomplete", "finalizeMenuMove");
		moveUpHashTable.Add("oncompletetarget", gameObject);
		
		iTween.Init(gameObject);

		// The price label box is in setScreen units, two thirds across and just below mid-height.
		// createButtonGrid places the price sprite from this rectangle, so it must be set before
		// the grid is built.
		this.textBox = new Rect(Common.setScreenW* 2/3 , Common.setScreenH/1.95f, Common.setScreenH, Common.setScreenH);

		this.textStyle = new GUIStyle();

		if(!useAlternativeFont)
		{
			this.textStyle.font = Common.fontGiant;
			
			this.textStyle.alignment = TextAnchor.UpperLeft;
			
			this.textStyle.wordWrap = true;
		}
		else
		{
			this.textStyle.font = Common.fontPrice;
			
			// The alternative font scales with screen width: 1280 wide gives size 80.
			this.textStyle.fontSize = (int)(Common.setScreenW/16);
			
			this.textStyle.alignment = TextAnchor.UpperLeft;
			
			this.textStyle.wordWrap = true;
		}

		createButtonGrid(buttonLines, buttonColumns, buttonEntries, true);

		this.backgroundSlideShow = GetComponent<CUIImageSlideShow>();

		this.backgroundSlideShow.setUp(manager, null);

		meshRenderer.enabled = false;
		selectorSpriteManager.meshRenderer.enabled = false;

		this.enabled = false;
	}

	/// <summary>
	/// Called after readyToBuy changes. It recomputes the button count (Buy plus Back, or Back
	/// alone), points backButtonIndex just past the grid, and rebuilds the quads without re-adding
	/// the selector.
	/// </summary>
	internal void rebuild()
	{
		int buttonLines = 1;

		if(this.readyToBuy || mainManager.license == License.Demo)
		{
			buttonLines = 2;
		}
		else
		{
			buttonLines = 1;
		}

		this.totalButtonCount = buttonLines;
		this.buttonGridCount = buttonLines;
		this.buttonLines = buttonLines;
		
		this.backButtonIndex = this.buttonGridCount;

		resetButtons();

		clearMesh();

		createButtonGrid(buttonLines, buttonColumns, totalButtonCount, false);

		if(Common.inputDevice == InputDevice.Touchscreen)
		{
			this.select_trans.localPosition = this.selectPositions[backButtonIndex];
		}
	}

	private void createButtonGrid(int lines, int columns, int buttonsTotal, bool firstBuild)
	{
		if(firstBuild)
		{
			//gradient fade

			float gradientHeightScaled = Common.nativeScreenH;
			float gradientWidthScaled = Common.nativeScreenW/3;

			float gradientScreenX = Common.nativeScreenW - gradientWidthScaled;
			float gradientScreenY = 0;

			this.gradientSprite.setUp(gradientScreenX, gradientScreenY, gradientWidthScaled, gradientHeightScaled);

			this.gradientSprite.showSprite(false);

			//price sprite

			float priceScaleR = Common.nativeScreenW/Common.setScreenW;

			float priceHeightScaled = Common.nativeScreenH/2.5f;
			// Width follows height by 652/450: nativeScreenH 720 gives 288 high, 417.28 wide and
			// 115.9 padding. The two listed Android environments reduce the padding to a fifth of
			// the width.
			float priceWidthScaled = (priceHeightScaled/450)*652;
			float priceScreenPadding = priceWidthScaled/3.6f;

			if(mainManager.androidEnvironment == AndroidEnvironment.Amazon
				|| mainManager.androidEnvironment == AndroidEnvironment.NVidiaShield)
			{
				priceScreenPadding = priceWidthScaled/5;
			}

			float priceScreenX = (textBox.x * priceScaleR) - priceScreenPadding;
			
			float priceScreenY = (textBox.y * priceScaleR) - priceHeightScaled/2.2f;

			this.priceSprite.setUp(priceScreenX, priceScreenY, priceWidthScaled, priceHeightScaled);

			this.priceSprite.showSprite(false);

			//offer sprite

			float deroHeightScaled = Common.nativeScreenH/3;

			// Height is a third of the screen and width follows by 903/691; the sprite sits near
			// the bottom-left, with a gap of a fifth of its height below it.
			float deroWidthScaled = (deroHeightScaled/691)*903;

			float deroScreenX = deroWidthScaled/20;

			float deroScreenY = Common.nativeScreenH - deroHeightScaled - (deroHeightScaled/5);

			this.offerSprite.setUp(deroScreenX, deroScreenY, 
				deroWidthScaled, deroHeightScaled);

			this.offerSprite.showSprite(false);
		}

		textures = Common.textureManager.tex_shop;

		this.spriteAreas = new CUISpriteArea[buttonsTotal];

		CUISpriteInfo buy = textures["ShopBuyUp.png"];

		// With nativeScreenH 720, buttons are 112.5 high, Back's top is at 551.25 and the upper
		// slot at 444.375, so the negative padding makes the two overlap by 5.625.
		float buttonHeightScaled = Common.nativeScreenH/6.4f;
		float buttonWidthScaled = (buy.frameW/buy.frameH)*buttonHeightScaled;

		float paddingScaled = -(buttonHeightScaled/20);

		float buyScreenX = Common.nativeScreenW - buttonWidthScaled*1.2f;
		float buttonScreenY = Common.nativeScreenH - buttonHeightScaled*1.5f;

		float backScreenY = buttonScreenY - buttonHeightScaled - paddingScaled;

		//selector
		
		CUISpriteInfo selectTex = textures["ShopSelectOver.png"];

		float selectHeightScaled = buttonHeightScaled;
		float selectWidthScaled = buttonWidthScaled;

		// Built on every call but added to the selector manager only on the first build.
		CUISpriteArea selectArea = new CUISpriteArea(0, 
			0,
			0,
		    selectWidthScaled,
			selectHeightScaled, 
			selectTex.frameX,
			selectTex.frameY,
			selectTex.frameW,
			selectTex.frameH,
			textureSize);

		if(firstBuild)
		{
			selectorSpriteManager.addSprite(selectArea);
			
			selectorSpriteManager.updateMesh();
		}

		//positions for buttons that move the selector
		
		this.selectPositions = new Vector3[buttonsTotal + 1];
		
		this.selectPositions[backButtonIndex] = new Vector3(0, 0, -1000); 

		int arrayIndex = 0;

		// Buy takes index 0 and the upper slot only when it can be bought or the license is Demo;
		// Back then moves to index 1.
		if(this.readyToBuy || mainManager.license == License.Demo)
		{
			this.spriteAreas[arrayIndex] = new CUISpriteArea(arrayIndex, 
				buyScreenX,
				backScreenY,
				buttonWidthScaled,
				buttonHeightScaled, 
				buy.frameX,
				buy.frameY,
				buy.frameW,
				buy.frameH,
				textureSize,
				"ShopBuyUp.png",
				"ShopBuyDown.png");
			
			this.selectPositions[arrayIndex] = new Vector3(buyScreenX, -backScreenY, 0);
		}

		if(this.readyToBuy || mainManager.license == License.Demo)
		{
			arrayIndex += 1;
		}

		buy = textures["ShopBackUp.png"];

		this.spriteAreas[arrayIndex] = new CUISpriteArea(arrayIndex, 
			buyScreenX,
			buttonScreenY,
			buttonWidthScaled,
			buttonHeightScaled, 
			buy.frameX,
			buy.frameY,
			buy.frameW,
			buy.frameH,
			textureSize,
			"ShopBackUp.png",
			"ShopBackDown.png");
		
		// Selector Y is negated to match the quad vertex convention.
		this.selectPositions[arrayIndex] = new Vector3(buyScreenX, -buttonScreenY, 0);

		for(int i = 0; i < this.spriteAreas.Length; i++)
		{
			addSprite(this.spriteAreas[i]);
		}

		updateMesh();
	}

	protected override void resetSelector(int cursorPos)
	{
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
				// Index 0 is Buy when it exists; otherwise it is Back, which the else branch
				// handles by leaving.
				case 0:
				
					if(this.readyToBuy)
					{
						// Input stays off until an error re-enables it or the shop is left; the
						// purchase is requested for index 0.
						this.enabled = false;
					
						this.ongoingPurchase = true;
					
						this.shopTalk.stopPromoTalk();
						this.shopTalk.showMoment(true);
					
						this.serverFade.halfFadeOut();

						purchaseManager.buyLicense(buttonIndex);
					}
					else
					{
						// A Demo build on PC opens the shop link in place of a store purchase.
						if(mainManager.license == License.Demo && mainManager.targetDevice == TargetDevice.PC)
						{
							Application.OpenURL(mainManager.linkShopURL);
						}
						else
						{
							//back
					
							moveOutToMenu();
						}
					}

					break;

				case 1:
				case 2:

					//back

					moveOutToMenu();

					break;
			}
		}
	}

	internal void setPurchaseReady(float priceCents)
	{
		shopTalk.startPromoTalk();

		readyToBuy = true;

		rebuild();

		priceSprite.showSprite(true);

		// Cents become a dollar string through float formatting: 499 gives $4.99 and 500 gives $5.
		price = "$" + (priceCents/100).ToString();

		// The offer sprite and flag are set only for the Ouya Android environment under 700 cents;
		// finalizeMenuMove shows the sprite again on later visits.
		if(Application.platform == RuntimePlatform.Android
		   && mainManager.androidEnvironment == AndroidEnvironment.Ouya
		   && priceCents < 700)
		{
			offerSprite.showSprite(true);
		
			specialOffer = true;
		}
	}

	/// <summary>
	/// Same as the float overload, but uses the store's own price text and never turns on the
	/// special offer.
	/// </summary>
	internal void setPurchaseReady(string priceTag)
	{
		shopTalk.startPromoTalk();
		
		readyToBuy = true;
		
		rebuild();
		
		priceSprite.showSprite(true);
		
		price = priceTag;
	}

	internal void setPurchaseMessage(bool success)
	{
		Debug.Log("SHOP MESSAGE P-SUCCESS " + success);

		serverFade.completeFadeIn();

		// On success the moment dialog stays up and input stays off while the receipt is checked.
		if(success)
		{
			shopTalk.showMoment(true);
		}
		else
		{
			showServerError();
		}
	}

	internal void setReceiptMessage(bool valid)
	{
		Debug.Log("SHOP MESSAGE R-VALID " + valid);

		ongoingPurchase = false;

		serverFade.completeFadeIn();
		
		if(valid)
		{
			shopTalk.showThanks(true);

			// Leaves the shop one second after the thanks message appears.
			StartCoroutine(messageLeaveDelay());
		}
		else
		{
			showServerError();
		}
	}

	private void showServerError()
	{
		Debug.Log("SHOP MESSAGE ERROR");

		ongoingPurchase = false;
		
		shopTalk.showError(true);

		// Turns input back on so the player can try again or go back.
		this.enabled = true;
		
		Debug.Log("SHOP REACTIVE " + this.enabled);
	}

	private IEnumerator messageLeaveDelay()
	{
		yield return new WaitForSeconds(1f);

		this.moveOutToMenu();
	}

	internal void moveMenuIn(Menu sourceMenu)
	{
		// Textures load before anything is shown; finalizeMenuMove unloads them after the exit
		// tween.
		Common.textureManager.loadShopTexturesFromResources();

		this.backMenu = sourceMenu;

		padInput.resetInput();
		
		meshRenderer.enabled = true;
		
		selectorSpriteManager.meshRenderer.enabled = true;
		
		// The cursor starts on the last area, which is Back whether or not Buy exists.
		resetSelector(spriteAreas.Length - 1);
		
		this.startMenu = true;

		// Demo builds skip the store, since their first button opens a link or leaves.
		if(this.purchaseManager != null && mainManager.license != License.Demo)
		{
			purchaseManager.connectStore(false);
		}

		gradientSprite.showSprite(true);

		backgroundSlideShow.startSlideshow(0.5f, 2f);

		transform.position = new Vector3(0, Common.nativeScreenH, 0);

		iTween.MoveBy(this.gameObject, moveDownHashTable);
 	}

	private void moveOutToMenu()
	{
		if(mainManager.license != License.Demo)
		{
			offerSprite.showSprite(false);

			if(this.purchaseManager != null)
			{
				purchaseManager.disconnectStore();
			}

			shopTalk.stopIAPMessages();
		}
		
		priceSprite.showSprite(false);
		
		shopTalk.stopPromoTalk();

		backgroundSlideShow.stopSlideShow();

		serverFade.shutDownFade();

		// The exit tween and the next menu's entry start together, and this component is disabled
		// right after so it takes no input while leaving.
		iTween.MoveBy(this.gameObject, moveUpHashTable);

		//back menu

		switch(backMenu)
		{
			case Menu.Main:
			
				mainMenu.moveMenuIn(Menu.Shop);

				break;
			
			// Next, like any value not listed, returns to the main menu.
			case Menu.Next:
			
				mainMenu.moveMenuIn(Menu.Shop);

				break;
	
			case Menu.Level:
			
				levelMenu.moveMenuIn(Menu.Shop);

				break;
			
			default:

				mainMenu.moveMenuIn(Menu.Shop);

				break;
		}

		this.enabled = false;
	}

	private void finalizeMenuMove()
	{
		// Arrival: enable input, then show the promo and price or the moment dialog, depending on
		// whether a purchase is offered.
		if(startMenu)
		{
			startMenu = false;

			this.enabled = true;

			if(readyToBuy || mainManager.license == License.Demo)
			{
				shopTalk.startPromoTalk();

				priceSprite.showSprite(true);
			}
			else
			{
				shopTalk.showMoment(true);
			}

			if(readyToBuy && specialOffer)
			{
				offerSprite.showSprite(true);
			}
		}
		else
		{
			// Exit: free the shop textures and hide what this menu draws.
			Common.textureManager.unloadShopTexturesFromResources();

			meshRenderer.enabled = false;

			selectorSpriteManager.meshRenderer.enabled = false;

			this.gradientSprite.showSprite(false);
		}
	}

	public void OnGUI()
	{
		// The label shows only a store price and never in Demo builds.
		if(readyToBuy && mainManager.license != License.Demo)
		{
			GUI.Label(textBox, price, textStyle);
		}
	}
}
