/*
 * Swaps textures on the UI materials owned by the main UI manager and builds lookup tables of
 * sprite rectangles for those atlases. Each load method assigns Resources.Load results to a menu's
 * uiMaterial.mainTexture. Each unload method nulls those references, asks the engine to release
 * unreferenced assets and runs a garbage collection. loadTextures reads a JSON text asset with the
 * same base name as an atlas and turns its frame list into a name-to-rectangle dictionary, which
 * the internal tex_ fields hold for other code to read. Language and control-scheme changes go
 * through loadLanguageTextures and mapControlsTextures, which unload first, then load the atlas,
 * then map its frames, with matching branches picking both the texture and its config.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

internal class CUITextureManager
{
	/// <summary>
	/// Owner of every material whose texture is swapped here; set once by the constructor.
	/// </summary>
	private CUIManagerMain mainManager;

	#region UI Sprite Mappings
	
	// sprites for talk boxes
	internal Dictionary<string, CUISpriteInfo> tex_dialog_01;
	internal Dictionary<string, CUISpriteInfo> tex_dialog_02;
	internal Dictionary<string, CUISpriteInfo> tex_dialog_03;
	internal Dictionary<string, CUISpriteInfo> tex_dialog_04;
	internal Dictionary<string, CUISpriteInfo> tex_dialog_05;
	internal Dictionary<string, CUISpriteInfo> tex_dialog_06;
	
	// sprites for the level select menu and in-game hud menu
	internal Dictionary<string, CUISpriteInfo> tex_level_01;
	internal Dictionary<string, CUISpriteInfo> tex_level_02;
	internal Dictionary<string, CUISpriteInfo> tex_level_03;
	
	// sprites for all ui menus
	internal Dictionary<string, CUISpriteInfo> tex_main;
	internal Dictionary<string, CUISpriteInfo> tex_hud;
	internal Dictionary<string, CUISpriteInfo> tex_next;
	internal Dictionary<string, CUISpriteInfo> tex_game;
	internal Dictionary<string, CUISpriteInfo> tex_shop;
	internal Dictionary<string, CUISpriteInfo> tex_options;
	internal Dictionary<string, CUISpriteInfo> tex_popup;
	
	// sprites for tutoral text boxes
	internal Dictionary<string, CUISpriteInfo> tex_tutorial_keyboard;
	internal Dictionary<string, CUISpriteInfo> tex_tutorial_ouya;
	internal Dictionary<string, CUISpriteInfo> tex_tutorial_amazon;
	internal Dictionary<string, CUISpriteInfo> tex_tutorial_shield;
	internal Dictionary<string, CUISpriteInfo> tex_tutorial_generic;
	internal Dictionary<string, CUISpriteInfo> tex_tutorial_touch;
	
	// sprites for menu controls explain menu
	internal Dictionary<string, CUISpriteInfo> tex_explain;
	
	#endregion

	#region UI Atlas Filenames
	
	// assets for different levels
	private string tex_path_level_01 = "ClarkLevelButtonsHD1";
	private string tex_path_level_02 = "ClarkLevelButtonsHD2";
	private string tex_path_level_03 = "ClarkLevelButtonsHD3";
	
	// assets for hud
	private string tex_path_hud = "ClarkHUDButtonsHD";
	private string tex_path_next = "ClarkNextButtonsHD";
	
	// assets for different languages
	private string tex_path_eng_main = "ENG_MainButtonsHD";
	private string tex_path_eng_game = "ENG_GameButtonsHD";
	private string tex_path_eng_shop = "ENG_ShopButtonsHD";
	private string tex_path_eng_options = "ENG_OptionsButtonsHD";
	private string tex_path_eng_popup = "ENG_PopUpHD";
	
	private string tex_path_ger_main = "GER_MainButtonsHD";
	private string tex_path_ger_game = "GER_GameButtonsHD";
	private string tex_path_ger_shop = "GER_ShopButtonsHD";
	private string tex_path_ger_options = "GER_OptionsButtonsHD";
	private string tex_path_ger_popup = "GER_PopUpHD";
	
	private string tex_path_esp_main = "ESP_MainButtonsHD";
	private string tex_path_esp_game = "ESP_GameButtonsHD";
	private string tex_path_esp_shop = "ESP_ShopButtonsHD";
	private string tex_path_esp_options = "ESP_OptionsButtonsHD";
	private string tex_path_esp_popup = "ESP_PopUpHD";
	
	private string tex_path_fra_main = "FRA_MainButtonsHD";
	private string tex_path_fra_game = "FRA_GameButtonsHD";
	private string tex_path_fra_shop = "FRA_ShopButtonsHD";
	private string tex_path_fra_options = "FRA_OptionsButtonsHD";
	private string tex_path_fra_popup = "FRA_PopUpHD";
	
	private string tex_path_rus_main = "RUS_MainButtonsHD";
	private string tex_path_rus_game = "RUS_GameButtonsHD";
	private string tex_path_rus_shop = "RUS_ShopButtonsHD";
	private string tex_path_rus_options = "RUS_OptionsButtonsHD";
	private string tex_path_rus_popup = "RUS_PopUpHD";
	
	private string tex_path_ita_main = "ITA_MainButtonsHD";
	private string tex_path_ita_game = "ITA_GameButtonsHD";
	private string tex_path_ita_shop = "ITA_ShopButtonsHD";
	private string tex_path_ita_options = "ITA_OptionsButtonsHD";
	private string tex_path_ita_popup = "ITA_PopUpHD";
	
	// assets for controls menu explain popup
	private string tex_path_explain_generic = "ExplainHD_Generic";
	private string tex_path_explain_ouya = "ExplainHD_Ouya";
	private string tex_path_explain_amazon = "ExplainHD_Amazon";
	private string tex_path_explain_shield = "ExplainHD_Shield";
	private string tex_path_explain_keys = "ExplainHD_Keys";
	private string tex_path_explain_touch = "ExplainHD_Touch";
	
	#endregion
	
	#region Sprite Config Filenames
	
	// config files for talk boxes
	private string config_dialog_01 = "ClarkTalkBoxesHD";
	private string config_dialog_02 = "ClarkTalkBoxesHD2";
	private string config_dialog_03 = "ClarkTalkBoxesHD3";
	private string config_dialog_04 = "ClarkTalkBoxesHD4";
	private string config_dialog_05 = "ClarkTalkBoxesHD5";
	private string config_dialog_06 = "ClarkTalkBoxesHD6";
	
	// config files for the different levels
	private string config_level_01 = "ClarkLevelButtonsHD1";
	private string config_level_02 = "ClarkLevelButtonsHD2";
	private string config_level_03 = "ClarkLevelButtonsHD3";

	// config files for the HUD
	private string config_hud = "ClarkHudButtonsHD";
	private string config_next = "ClarkNextButtonsHD";
	
	// config files for different languages
	private string config_eng_main = "ENG_MainButtonsHD";
	private string config_eng_game = "ENG_GameButtonsHD";
	private string config_eng_shop = "ENG_ShopButtonsHD";
	private string config_eng_options = "ENG_OptionsButtonsHD";
	private string config_eng_popup = "ENG_PopUpHD";
	
	private string config_ger_main = "GER_MainButtonsHD";
	private string config_ger_game = "GER_GameButtonsHD";
	private string config_ger_shop = "GER_ShopButtonsHD";
	private string config_ger_options = "GER_OptionsButtonsHD";
	private string config_ger_popup = "GER_PopUpHD";
	
	private string config_esp_main = "ESP_MainButtonsHD";
	private string config_esp_game = "ESP_GameButtonsHD";
	private string config_esp_shop = "ESP_ShopButtonsHD";
	private string config_esp_options = "ESP_OptionsButtonsHD";
	private string config_esp_popup = "ESP_PopUpHD";
	
	private string config_fra_main = "FRA_MainButtonsHD";
	private string config_fra_game = "FRA_GameButtonsHD";
	private string config_fra_shop = "FRA_ShopButtonsHD";
	private string config_fra_options = "FRA_OptionsButtonsHD";
	private string config_fra_popup = "FRA_PopUpHD";
	
	private string config_rus_main = "RUS_MainButtonsHD";
	private string config_rus_game = "RUS_GameButtonsHD";
	private string config_rus_shop = "RUS_ShopButtonsHD";
	private string config_rus_options = "RUS_OptionsButtonsHD";
	private string config_rus_popup = "RUS_PopUpHD";
	
	private string config_ita_main = "ITA_MainButtonsHD";
	private string config_ita_game = "ITA_GameButtonsHD";
	private string config_ita_shop = "ITA_ShopButtonsHD";
	private string config_ita_options = "ITA_OptionsButtonsHD";
	private string config_ita_popup = "ITA_PopUpHD";
	
	// config files for tutorial text boxes
	private string config_tutorial_touch = "ClarkTutorialBoxesHD_Touch";
	private string config_tutorial_key = "ClarkTutorialBoxesHD_Keyboard";
	private string config_tutorial_ouya = "ClarkTutorialBoxesHD_Ouya";
	private string config_tutorial_amazon = "ClarkTutorialBoxesHD_Amazon";
	private string config_tutorial_shield = "ClarkTutorialBoxesHD_Shield";
	private string config_tutorial_generic = "ClarkTutorialBoxesHD_Generic";
	
	// config files for controls explain menu
	private string config_explain_touch = "ExplainHD_Touch";
	private string config_explain_keys = "ExplainHD_Keys";
	private string config_explain_ouya = "ExplainHD_Ouya";
	private string config_explain_amazon = "ExplainHD_Amazon";
	private string config_explain_shield = "ExplainHD_Shield";
	private string config_explain_generic = "ExplainHD_Generic";
	
	#endregion
	
	/// <summary>
	/// Only stores the manager, so every tex_ dictionary stays null until its loader runs:
	/// loadGenericTextures fills the dialog and tutorial tables, loadLanguageTextures the menu,
	/// HUD, next and level tables, and mapControlsTextures tex_explain.
	/// </summary>
	public CUITextureManager (CUIManagerMain mainManager)
	{
		this.mainManager = mainManager;
	}

	/// <summary>
	/// Fills the seven shop sprite materials by fixed index 0 to 6, so shopSprites must hold at
	/// least seven entries in this order. A missing resource makes Resources.Load return null and
	/// leaves that material without a texture.
	/// </summary>
	public void loadShopTexturesFromResources()
	{
		mainManager.shopSprites[0].uiMaterial.mainTexture = Resources.Load("Screen_Mines", typeof(Texture)) as Texture;
		mainManager.shopSprites[1].uiMaterial.mainTexture = Resources.Load("Screen_Bending", typeof(Texture)) as Texture;
		mainManager.shopSprites[2].uiMaterial.mainTexture = Resources.Load("Screen_EpicTrench", typeof(Texture)) as Texture;
		mainManager.shopSprites[3].uiMaterial.mainTexture = Resources.Load("Screen_Sewers", typeof(Texture)) as Texture;
		mainManager.shopSprites[4].uiMaterial.mainTexture = Resources.Load("Screen_Trash", typeof(Texture)) as Texture;
		mainManager.shopSprites[5].uiMaterial.mainTexture = Resources.Load("SideGradient", typeof(Texture)) as Texture;
		mainManager.shopSprites[6].uiMaterial.mainTexture = Resources.Load("LimitedTimeOffer", typeof(Texture)) as Texture;
	}
	
	public void unloadShopTexturesFromResources()
	{
		// The same seven slots are cleared before the unload call because
		// Resources.UnloadUnusedAssets only frees assets nothing still references; a material that
		// kept its texture would keep that image in memory.
		mainManager.shopSprites[0].uiMaterial.mainTexture = null;
		mainManager.shopSprites[1].uiMaterial.mainTexture = null;
		mainManager.shopSprites[2].uiMaterial.mainTexture = null;
		mainManager.shopSprites[3].uiMaterial.mainTexture = null;
		mainManager.shopSprites[4].uiMaterial.mainTexture = null;
		mainManager.shopSprites[5].uiMaterial.mainTexture = null;
		mainManager.shopSprites[6].uiMaterial.mainTexture = null;
		
		// UnloadUnusedAssets returns an AsyncOperation that is not waited on, so the release
		// completes later; GC.Collect then reclaims the managed heap.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	/// <summary>
	/// Sets the main menu backdrop; unloadMainTexturesFromMemory is its counterpart.
	/// </summary>
	public void loadMainTexturesFromResources()
	{
		mainManager.mainBackdrop.uiMaterial.mainTexture = Resources.Load("Screen_Arrival", typeof(Texture)) as Texture;
	}
	
	public void unloadMainTexturesFromMemory()
	{
		mainManager.mainBackdrop.uiMaterial.mainTexture = null;
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	/// <summary>
	/// Sets the level select backdrop; unloadLevelSelectTexturesFromResources clears it and runs
	/// the unload pass.
	/// </summary>
	public void loadLevelSelectTexturesFromResources()
	{
		mainManager.levelBackdrop.uiMaterial.mainTexture = Resources.Load("Panorama", typeof(Texture)) as Texture;
	}
	
	public void unloadLevelSelectTexturesFromResources()
	{
		mainManager.levelBackdrop.uiMaterial.mainTexture = null;
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	public void loadLogoTexturesFromResources()
	{
		string atlas;
		// The choice of logo atlas reads pressExpire through Common.mainManager rather than the
		// mainManager field, so that static reference must already be set when this runs; true
		// picks the alternate logo asset.
		if (Common.mainManager.pressExpire)
			atlas = "LogoClarcHD_DontDistribute";
		else
			atlas = "LogoClarcHD";
		
		// logoSprites needs at least two entries. The download backdrop is loaded here too, so
		// unloadLogoTexturesFromMemory releases all three materials together.
		mainManager.logoSprites[0].uiMaterial.mainTexture = Resources.Load("LogoHahnFilmHD", typeof(Texture)) as Texture;
		mainManager.logoSprites[1].uiMaterial.mainTexture = Resources.Load(atlas, typeof(Texture)) as Texture;
		mainManager.downloadBackdrop.uiMaterial.mainTexture = Resources.Load("DownloadScrap", typeof(Texture)) as Texture;
	}
	
	/// <summary>
	/// Clears exactly the three materials set by loadLogoTexturesFromResources.
	/// </summary>
	public void unloadLogoTexturesFromMemory()
	{
		mainManager.logoSprites[0].uiMaterial.mainTexture = null;
		mainManager.logoSprites[1].uiMaterial.mainTexture = null;
		mainManager.downloadBackdrop.uiMaterial.mainTexture = null;

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	/// <summary>
	/// Nulls the eleven language, HUD, next and level materials but not the level menus'
	/// uiMaterial_secondary, so the third level atlas stays referenced through this unload pass and
	/// is simply reassigned by loadUITexturesFromResources.
	/// </summary>
	private void unloadUITexturesFromMemory()
	{
		mainManager.menuMain.uiMaterial.mainTexture = null;
		mainManager.menuGame.uiMaterial.mainTexture = null;
		mainManager.menuShop.uiMaterial.mainTexture = null;
		mainManager.menuOptions.uiMaterial.mainTexture = null;
		mainManager.menuPopUpLeave.uiMaterial.mainTexture = null;
		mainManager.menuPopUpRestore.uiMaterial.mainTexture = null;
		mainManager.menuHud.uiMaterial.mainTexture = null;
		mainManager.menuNext.uiMaterial.mainTexture = null;
		mainManager.menuLevel_A.uiMaterial.mainTexture = null;
		mainManager.menuLevel_B.uiMaterial.mainTexture = null;
		mainManager.menuLevel_C.uiMaterial.mainTexture = null;
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	/// <summary>
	/// Assigns each menu's atlas for the given language, then the language-independent HUD, next
	/// and level atlases. The switch has no default, so a language other than these six leaves the
	/// six language menus as the unload step left them, which is null when called from
	/// loadLanguageTextures.
	/// </summary>
	private void loadUITexturesFromResources(DialogLanguage language)
	{
		switch(language)
		{
		case DialogLanguage.Eng:
			mainManager.menuMain.uiMaterial.mainTexture = Resources.Load(tex_path_eng_main, typeof(Texture)) as Texture;
			mainManager.menuGame.uiMaterial.mainTexture = Resources.Load(tex_path_eng_game, typeof(Texture)) as Texture;
			mainManager.menuShop.uiMaterial.mainTexture = Resources.Load(tex_path_eng_shop, typeof(Texture)) as Texture;
			mainManager.menuOptions.uiMaterial.mainTexture = Resources.Load(tex_path_eng_options, typeof(Texture)) as Texture;
			// The leave and restore popups share one popup atlas per language, and tex_popup holds
			// the single frame table for both.
			mainManager.menuPopUpLeave.uiMaterial.mainTexture = Resources.Load(tex_path_eng_popup, typeof(Texture)) as Texture;
			mainManager.menuPopUpRestore.uiMaterial.mainTexture = Resources.Load(tex_path_eng_popup, typeof(Texture)) as Texture;
			break;
		case DialogLanguage.Ger:
			mainManager.menuMain.uiMaterial.mainTexture = Resources.Load(tex_path_ger_main, typeof(Texture)) as Texture;
			mainManager.menuGame.uiMaterial.mainTexture = Resources.Load(tex_path_ger_game, typeof(Texture)) as Texture;
			mainManager.menuShop.uiMaterial.mainTexture = Resources.Load(tex_path_ger_shop, typeof(Texture)) as Texture;
			mainManager.menuOptions.uiMaterial.mainTexture = Resources.Load(tex_path_ger_options, typeof(Texture)) as Texture;
			mainManager.menuPopUpLeave.uiMaterial.mainTexture = Resources.Load(tex_path_ger_popup, typeof(Texture)) as Texture;
			mainManager.menuPopUpRestore.uiMaterial.mainTexture = Resources.Load(tex_path_ger_popup, typeof(Texture)) as Texture;
			break;
		case DialogLanguage.Esp:
			mainManager.menuMain.uiMaterial.mainTexture = Resources.Load(tex_path_esp_main, typeof(Texture)) as Texture;
			mainManager.menuGame.uiMaterial.mainTexture = Resources.Load(tex_path_esp_game, typeof(Texture)) as Texture;
			mainManager.menuShop.uiMaterial.mainTexture = Resources.Load(tex_path_esp_shop, typeof(Texture)) as Texture;
			mainManager.menuOptions.uiMaterial.mainTexture = Resources.Load(tex_path_esp_options, typeof(Texture)) as Texture;
			mainManager.menuPopUpLeave.uiMaterial.mainTexture = Resources.Load(tex_path_esp_popup, typeof(Texture)) as Texture;
			mainManager.menuPopUpRestore.uiMaterial.mainTexture = Resources.Load(tex_path_esp_popup, typeof(Texture)) as Texture;
			break;
		case DialogLanguage.Fra:
			mainManager.menuMain.uiMaterial.mainTexture = Resources.Load(tex_path_fra_main, typeof(Texture)) as Texture;
			mainManager.menuGame.uiMaterial.mainTexture = Resources.Load(tex_path_fra_game, typeof(Texture)) as Texture;
			mainManager.menuShop.uiMaterial.mainTexture = Resources.Load(tex_path_fra_shop, typeof(Texture)) as Texture;
			mainManager.menuOptions.uiMaterial.mainTexture = Resources.Load(tex_path_fra_options, typeof(Texture)) as Texture;
			mainManager.menuPopUpLeave.uiMaterial.mainTexture = Resources.Load(tex_path_fra_popup, typeof(Texture)) as Texture;
			mainManager.menuPopUpRestore.uiMaterial.mainTexture = Resources.Load(tex_path_fra_popup, typeof(Texture)) as Texture;
			break;
		case DialogLanguage.Rus:
			mainManager.menuMain.uiMaterial.mainTexture = Resources.Load(tex_path_rus_main, typeof(Texture)) as Texture;
			mainManager.menuGame.uiMaterial.mainTexture = Resources.Load(tex_path_rus_game, typeof(Texture)) as Texture;
			mainManager.menuShop.uiMaterial.mainTexture = Resources.Load(tex_path_rus_shop, typeof(Texture)) as Texture;
			mainManager.menuOptions.uiMaterial.mainTexture = Resources.Load(tex_path_rus_options, typeof(Texture)) as Texture;
			mainManager.menuPopUpLeave.uiMaterial.mainTexture = Resources.Load(tex_path_rus_popup, typeof(Texture)) as Texture;
			mainManager.menuPopUpRestore.uiMaterial.mainTexture = Resources.Load(tex_path_rus_popup, typeof(Texture)) as Texture;
			break;
		case DialogLanguage.Ita:
			mainManager.menuMain.uiMaterial.mainTexture = Resources.Load(tex_path_ita_main, typeof(Texture)) as Texture;
			mainManager.menuGame.uiMaterial.mainTexture = Resources.Load(tex_path_ita_game, typeof(Texture)) as Texture;
			mainManager.menuShop.uiMaterial.mainTexture = Resources.Load(tex_path_ita_shop, typeof(Texture)) as Texture;
			mainManager.menuOptions.uiMaterial.mainTexture = Resources.Load(tex_path_ita_options, typeof(Texture)) as Texture;
			mainManager.menuPopUpLeave.uiMaterial.mainTexture = Resources.Load(tex_path_ita_popup, typeof(Texture)) as Texture;
			mainManager.menuPopUpRestore.uiMaterial.mainTexture = Resources.Load(tex_path_ita_popup, typeof(Texture)) as Texture;
			break;
		}
		
		// HUD and next atlases are the same for every language but are reloaded here because
		// unloadUITexturesFromMemory cleared them.
		mainManager.menuHud.uiMaterial.mainTexture = Resources.Load(tex_path_hud, typeof(Texture)) as Texture;
		mainManager.menuNext.uiMaterial.mainTexture = Resources.Load(tex_path_next, typeof(Texture)) as Texture;
		
		// load textures for level select menu
		Texture tex;
		
		// Level atlas layout: menuLevel_A's primary material takes the first atlas, B and C share
		// the second, and all three secondary materials share the third. tex is only a local
		// holder, so setting it to null leaves the materials' references in place.
		tex = Resources.Load(tex_path_level_02, typeof(Texture)) as Texture;
		mainManager.menuLevel_A.uiMaterial.mainTexture = Resources.Load(tex_path_level_01, typeof(Texture)) as Texture;
		mainManager.menuLevel_B.uiMaterial.mainTexture = tex;
		mainManager.menuLevel_C.uiMaterial.mainTexture = tex;		
		tex = null;
		
		tex = Resources.Load(tex_path_level_03, typeof(Texture)) as Texture;
		mainManager.menuLevel_A.uiMaterial_secondary.mainTexture = tex;
		mainManager.menuLevel_B.uiMaterial_secondary.mainTexture = tex;
		mainManager.menuLevel_C.uiMaterial_secondary.mainTexture = tex;
		tex = null;
	}
	
	/// <summary>
	/// Builds the frame tables matching the atlases that loadUITexturesFromResources loads for the
	/// same language. A language outside the switch leaves tex_main, tex_game, tex_shop,
	/// tex_options and tex_popup holding their previous tables.
	/// </summary>
	private void mapUITexturesToDictionary(DialogLanguage language)
	{
		switch(language)
		{
		case DialogLanguage.Eng:
			tex_main = loadTextures(config_eng_main);
			tex_game = loadTextures(config_eng_game);
			tex_shop = loadTextures(config_eng_shop);
			tex_options = loadTextures(config_eng_options);
			tex_popup = loadTextures(config_eng_popup);
			break;
		case DialogLanguage.Ger:
			tex_main = loadTextures(config_ger_main);
			tex_game = loadTextures(config_ger_game);
			tex_shop = loadTextures(config_ger_shop);
			tex_options = loadTextures(config_ger_options);
			tex_popup = loadTextures(config_ger_popup);
			break;
		case DialogLanguage.Esp:
			tex_main = loadTextures(config_esp_main);
			tex_game = loadTextures(config_esp_game);
			tex_shop = loadTextures(config_esp_shop);
			tex_options = loadTextures(config_esp_options);
			tex_popup = loadTextures(config_esp_popup);
			break;
		case DialogLanguage.Fra:
			tex_main = loadTextures(config_fra_main);
			tex_game = loadTextures(config_fra_game);
			tex_shop = loadTextures(config_fra_shop);
			tex_options = loadTextures(config_fra_options);
			tex_popup = loadTextures(config_fra_popup);
			break;
		case DialogLanguage.Rus:
			tex_main = loadTextures(config_rus_main);
			tex_game = loadTextures(config_rus_game);
			tex_shop = loadTextures(config_rus_shop);
			tex_options = loadTextures(config_rus_options);
			tex_popup = loadTextures(config_rus_popup);
			break;
		case DialogLanguage.Ita:
			tex_main = loadTextures(config_ita_main);
			tex_game = loadTextures(config_ita_game);
			tex_shop = loadTextures(config_ita_shop);
			tex_options = loadTextures(config_ita_options);
			tex_popup = loadTextures(config_ita_popup);
			break;
		}
		
		// The language-independent tables are rebuilt on every call, each through its own JSON
		// parse and unload pass.
		tex_hud = loadTextures(config_hud);
		tex_next = loadTextures(config_next);
		
		tex_level_01 = loadTextures(config_level_01);
		tex_level_02 = loadTextures(config_level_02);
		tex_level_03 = loadTextures(config_level_03);
	}
	
	/// <summary>
	/// Order matters: clearing first lets the old language's atlases be released before the new
	/// ones load, and mapping last builds frame tables for the atlases now on the materials.
	/// Example: switching Eng to Ger nulls eleven materials, loads the German main, game, shop,
	/// options and popup atlases plus the shared HUD, next and level ones, then parses ten config
	/// files.
	/// </summary>
	public void loadLanguageTextures(DialogLanguage language)
	{
		unloadUITexturesFromMemory();
		loadUITexturesFromResources(language);
		mapUITexturesToDictionary(language);
	}
	
	/// <summary>
	/// Mouse-and-keyboard and touch map straight to their atlases. A controller on PC gets the
	/// generic atlas, and on mobile or console the Android environment picks a specific atlas with
	/// the generic one as fallback. InputDevice or TargetDevice values outside these cases assign
	/// nothing.
	/// </summary>
	public void loadControlsTexturesFromResources (InputDevice inputDevice)
	{
		switch (inputDevice)
		{
		case InputDevice.Controller:
			
			switch(mainManager.targetDevice)
			{
			case TargetDevice.Mobile:
			case TargetDevice.Console:
				
				switch (mainManager.androidEnvironment)
				{
				case AndroidEnvironment.Amazon:
					mainManager.menuControls.uiMaterial.mainTexture = Resources.Load(tex_path_explain_amazon, typeof(Texture)) as Texture;
					break;
				case AndroidEnvironment.Ouya:
					mainManager.menuControls.uiMaterial.mainTexture = Resources.Load(tex_path_explain_ouya, typeof(Texture)) as Texture;
					break;
				case AndroidEnvironment.NVidiaShield:
					mainManager.menuControls.uiMaterial.mainTexture = Resources.Load(tex_path_explain_shield, typeof(Texture)) as Texture;
					break;
				default:
					mainManager.menuControls.uiMaterial.mainTexture = Resources.Load(tex_path_explain_generic, typeof(Texture)) as Texture;
					break;
				}
				
				break;
				
			case TargetDevice.PC:
				mainManager.menuControls.uiMaterial.mainTexture = Resources.Load(tex_path_explain_generic, typeof(Texture)) as Texture;
				break;
			}
			
			break;

		case InputDevice.MouseKey:
			mainManager.menuControls.uiMaterial.mainTexture = Resources.Load(tex_path_explain_keys, typeof(Texture)) as Texture;
			break;

		case InputDevice.TouchScreen:
			mainManager.menuControls.uiMaterial.mainTexture = Resources.Load(tex_path_explain_touch, typeof(Texture)) as Texture;
			break;
		}
	}
	
	/// <summary>
	/// Clears the controls menu texture before the unload pass so the previous explanation atlas
	/// has no material reference left.
	/// </summary>
	public void unloadControlsTexturesFromMemory ()
	{
		mainManager.menuControls.uiMaterial.mainTexture = null;
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	/// <summary>
	/// Runs unload, load, then mapping so tex_explain describes the atlas just set on menuControls.
	/// Its switch mirrors loadControlsTexturesFromResources case by case; changing one branch
	/// without the other leaves frame rectangles pointing into the wrong atlas. Example: a
	/// controller on Mobile with an environment outside the three named cases gets the generic
	/// atlas and the generic config.
	/// </summary>
	public void mapControlsTextures(InputDevice inputDevice)
	{
		unloadControlsTexturesFromMemory();
		loadControlsTexturesFromResources(inputDevice);
		
		switch (inputDevice)
		{
		case InputDevice.MouseKey:
			tex_explain = loadTextures(config_explain_keys);
			break;
			
		case InputDevice.TouchScreen:
			tex_explain = loadTextures(config_explain_touch);
			break;
			
		case InputDevice.Controller:
			
			switch(mainManager.targetDevice)
			{
			case TargetDevice.PC:
				tex_explain = loadTextures(config_explain_generic);
				break;
			case TargetDevice.Mobile:
			case TargetDevice.Console:

				switch (mainManager.androidEnvironment)
				{
				case AndroidEnvironment.Amazon:
					tex_explain = loadTextures(config_explain_amazon);
					break;
				case AndroidEnvironment.Ouya:
					tex_explain = loadTextures(config_explain_ouya);
					break;
				case AndroidEnvironment.NVidiaShield:
					tex_explain = loadTextures(config_explain_shield);
					break;
				default:
					tex_explain = loadTextures(config_explain_generic);
					break;
				}
				
				break;
			}
			
			break;
		}
	}
	
	/// <summary>
	/// Parses the six dialog and six tutorial frame tables; only rectangles are read here and no
	/// texture is assigned to a material. Each of the twelve loadTextures calls also runs its own
	/// unload pass.
	/// </summary>
	public void loadGenericTextures()
	{
		tex_dialog_01 = loadTextures(config_dialog_01);
		tex_dialog_02 = loadTextures(config_dialog_02);
		tex_dialog_03 = loadTextures(config_dialog_03);
		tex_dialog_04 = loadTextures(config_dialog_04);
		tex_dialog_05 = loadTextures(config_dialog_05);
		tex_dialog_06 = loadTextures(config_dialog_06);

		tex_tutorial_touch = loadTextures(config_tutorial_touch);
		tex_tutorial_keyboard = loadTextures(config_tutorial_key);
		tex_tutorial_ouya = loadTextures(config_tutorial_ouya);
		tex_tutorial_amazon = loadTextures(config_tutorial_amazon);
		tex_tutorial_shield = loadTextures(config_tutorial_shield);
		tex_tutorial_generic = loadTextures(config_tutorial_generic);
	}
	
	/// <summary>
	/// Reads a text asset named filename and turns its JSON frames object into a dictionary keyed
	/// by frame name. The resource must exist: a missing asset makes the cast yield null, and
	/// asset.text then throws.
	/// </summary>
	private Dictionary<string, CUISpriteInfo> loadTextures(string filename)
	{
		Dictionary<string, CUISpriteInfo> result = new Dictionary<string, CUISpriteInfo>();
		
		TextAsset asset=(Resources.Load(filename, typeof(TextAsset)) as TextAsset);
		string json =asset.text;
		
		// The parser result is cast to Hashtable; frames must be an object whose values are
		// objects each holding a frame object.
		Hashtable mainHash=(Hashtable)MiniJsonExtensions.hashtableFromJson(json);
		
		var frames=(IDictionary)mainHash["frames"];
		
		CUISpriteInfo sprInfo;
		
		foreach(DictionaryEntry de in frames)
		{
			// Example: an entry "btn_play": {"frame": {"x": 0, "y": 64, "w": 128, "h": 32}} yields
			// key btn_play with frameX 0, frameY 64, frameW 128, frameH 32.
			var tempFrame=(IDictionary)((IDictionary)de.Value)["frame"];
			
			// Each value is turned to text and parsed as int, so a value whose text is not a plain
			// integer makes int.Parse throw FormatException and no table is returned.
			sprInfo.frameX = int.Parse(tempFrame["x"].ToString());
			sprInfo.frameY = int.Parse(tempFrame["y"].ToString());
			sprInfo.frameW = int.Parse(tempFrame["w"].ToString());
			sprInfo.frameH = int.Parse(tempFrame["h"].ToString());
			// Add throws ArgumentException if the key is already in result.
			result.Add(de.Key.ToString(),sprInfo);
		}
		
		// Dropping the local reference before UnloadUnusedAssets lets the text asset count as
		// unused in that pass; the returned dictionary holds only parsed numbers and keys.
		asset = null;

		Resources.UnloadUnusedAssets();

		return result;
	}
}
