// Menus, progress save, licence gates, shop and cloud (scenes: tests/scenes/menus). Licences other than the boot
// scene's Trial are set here, from the test's own code, never from a scene.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenusTests
{
	const RuntimePlatform android = RuntimePlatform.Android;
	/// <summary>
	/// Read afresh at each use, so it refers to whatever Common.mainManager holds after the latest
	/// Game was made.
	/// </summary>
	static CUIManagerMain main { get { return Common.mainManager; } }

	/// <summary>
	/// Presses the key n times with two frames after each; with n = 0 nothing is pressed, so
	/// pick(g, 0) just confirms the first item.
	/// </summary>
	static Game keys(Game g, string key, int n)
	{
		for (int i = 0; i < n; i++) g.run("key " + key, "frames 2");
		return g;
	}

	// the boot scene (and the menus scenes) until the main menu is in and, on Android, billing has answered
	static Game boot(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string main = null) { return new Game("menus", platform, main: main).run("wait 12"); }

	// no level unlocked at the start, so that unlocks show
	const string locked = "levelsUnlocked=0";

	// the main menu's item (0 Play, 1 Levels, 2 Options, 3 Shop/Credits, 4 Achievements, 5 Quit), chosen
	static Game pick(Game g, int item) { return keys(g, "DownArrow", item).run("key Return", "wait 3"); }

	/// <summary>
	/// The value from g.get is cast to bool, so the object must have the named component with an
	/// enabled member.
	/// </summary>
	static bool on(Game g, string name, string type) { return (bool)g.get(name, type + ".enabled"); }

	// Play, then level 1: Clark walks to the exit (turn left, two cells)
	static Game completeLevel1(Game g) { return pick(g, 0).run("key LeftArrow", "wait 1", "key W", "wait 1", "key W", "wait 4"); }

	/// <summary>
	/// The level save, relative to the working directory, whose bytes the tests below read and
	/// write.
	/// </summary>
	static string save { get { return Path.Combine("persistent", "SaveLevel.csg"); } }

	[Fact]
	public void logoThenDownloadMenuFetchesTheObbThenMainMenu()
	{
		// On Android with the game split for Google Play, the logo runs for eleven seconds and
		// Return then leads to the download menu, which reports that it cannot download here.
		Game g = new Game("menus", android, main: "splitForGooglePlay=true").run("wait 11", "key Return", "wait 1");
		Assert.True(on(g, "DownloadMenu", "CUIDownloadMenu"));
		Assert.True(g.printed("expansion files cannot be downloaded here"));
		// An empty file at the expansion path is all the test writes, and two seconds later it
		// expects the main menu.
		string dir = GooglePlayDownloader.GetExpansionFilePath();
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "main.1.com.lanbetra.clarc.obb"), "");
		g.run("wait 2");
		Assert.True(on(g, "MainMenu", "CUIMainMenu"));
		// the download talk leaves with its menu: no fun message goes on over the main menu
		g.run("wait 3");
		Assert.False(on(g, "DownloadFun1", "CUIMessageBox") || on(g, "DownloadFun2", "CUIMessageBox"));
		g.noErrors();
	}

	[Theory]
	[InlineData(0, "LoadLevel 1 (Level001)")]
	[InlineData(1, "LevelMenuA CUILevelMenu.enabled = True")]
	[InlineData(2, "OptionsMenu CUIOptionsMenu.enabled = True")]
	[InlineData(3, "ShopMenu CUIShopMenu.enabled = True")]
	[InlineData(4, "achievements overlay opened")]
	[InlineData(5, "] Quit")]
	public void mainMenuItems(int item, string result)
	{
		// The three get commands print the menus' enabled flags, so that printed can find them;
		// items 0, 4 and 5 are matched by the other output instead.
		Game g = pick(boot(android), item);
		g.run("get LevelMenuA CUILevelMenu.enabled", "get OptionsMenu CUIOptionsMenu.enabled", "get ShopMenu CUIShopMenu.enabled");
		Assert.True(g.printed(result));
		g.noErrors();
	}

	/// <summary>
	/// The rows trace the level that Play loads: Trial at current 5 loads level 1, TrialExtended
	/// loads 5 at current 5 but 29 at current 9, and Full loads current 9 as it is.
	/// </summary>
	[Theory]
	[InlineData(License.Trial, 5, 1)]
	[InlineData(License.TrialExtended, 5, 5)]
	[InlineData(License.TrialExtended, 9, 29)]
	[InlineData(License.Full, 9, 9)]
	public void playLoadsTheLevelTheLicenceAllows(License licence, int current, int loaded)
	{
		Game g = boot();
		// Set after boot returns and before Play is picked, so the value the boot scene gave is
		// replaced.
		main.license = licence;
		main.levelCurrentIndex = current;
		Assert.True(pick(g, 0).printed("LoadLevel " + loaded + " "));
	}

	[Fact]
	public void levelSelectPagesSlideAndBackLeadsToTheMainMenu()
	{
		// Left twice on the Levels page and then Return slide to page B, with LevelHorizontal at x
		// -1280; Return goes back to page A, and Escape to the main menu.
		Game g = keys(pick(boot(), 1), "LeftArrow", 2).run("key Return", "wait 2");
		Assert.True(on(g, "LevelMenuB", "CUILevelMenu"));
		Assert.Equal(-1280f, Host.find("LevelHorizontal").transform.position.x);
		g.run("key Return", "wait 2");
		Assert.True(on(g, "LevelMenuA", "CUILevelMenu"));
		g.run("key Escape", "wait 2");
		Assert.True(on(g, "MainMenu", "CUIMainMenu"));
		g.noErrors();
	}

	// the level button (0 = level 1) with every level unlocked: the licence decides between the level and the shop
	[Theory]
	[InlineData(License.Trial, 0, "LoadLevel 1 ")]
	[InlineData(License.Trial, 1, "ShopMenu CUIShopMenu.enabled = True")]
	[InlineData(License.TrialExtended, 1, "LoadLevel 27 ")]
	[InlineData(License.TrialExtended, 7, "ShopMenu CUIShopMenu.enabled = True")]
	public void levelButtonsFollowTheLicence(License licence, int button, string result)
	{
		Game g = boot(android);
		main.license = licence;
		// All levels are unlocked so that only the licence decides: under Trial, button 1 already
		// leads to the shop; under TrialExtended, button 1 loads 27 and button 7 leads to the
		// shop.
		for (int i = 0; i < main.unlockedLevels.Length; i++) main.unlockedLevels[i] = true;
		keys(pick(g, 1), "RightArrow", button).run("key Return", "wait 3", "get ShopMenu CUIShopMenu.enabled");
		Assert.True(g.printed(result));
	}

	[Fact]
	public void shopReachedFromLevelSelectGoesBackToIt()
	{
		// Button 1 under the boot licence opens the shop, and Down once then Return picks its back
		// item, which must lead to the level select, not the main menu.
		Game g = keys(pick(boot(android), 1), "RightArrow", 1).run("key Return", "wait 3");
		keys(g, "DownArrow", 1).run("key Return", "wait 3");
		Assert.True(on(g, "LevelMenuA", "CUILevelMenu"));
	}

	[Fact]
	public void holdingTabFiveSecondsLetsALockedLevelUnlock()
	{
		Game g = boot(main: locked);
		main.license = License.TrialExtended;
		// Button 2 is level 3: Return alone neither unlocks it nor loads it. After Tab is held and
		// six seconds pass, Return unlocks index 2 without loading the level.
		keys(pick(g, 1), "RightArrow", 2).run("key Return", "frames 2");
		Assert.False(main.unlockedLevels[2]);
		g.run("key Tab 330", "wait 6", "key Return", "frames 2");
		Assert.True(main.unlockedLevels[2]);
		Assert.False(g.printed("LoadLevel 3"));
	}

	// pause in level 1 after one step, then the game menu's item: 0 Replay, 1 Level select, 2 Options, 4 Resume
	[Theory]
	[InlineData(0, "Clark: active=true pos=(0.0, 0.0, 0.0)")]
	[InlineData(1, "LevelMenuA CUILevelMenu.enabled = True")]
	[InlineData(2, "OptionsMenu CUIOptionsMenu.enabled = True")]
	[InlineData(4, "ClarkControlBrain.controlsActive = True")]
	public void escapePausesAndTheGameMenuLeadsOn(int item, string result)
	{
		// Play, one step, then Escape: the game menu is up and Clark's controls are off.
		Game g = pick(boot(), 0).run("key W", "wait 1", "key Escape", "wait 2");
		Assert.True(on(g, "GameMenu", "CUIGameMenu"));
		Assert.False((bool)g.get("Clark", "ClarkControlBrain.controlsActive"));
		// show Clark prints his state for the Replay row (back at the origin); item 3, leaving, is
		// tested separately.
		keys(g, "DownArrow", item).run("key Return", "wait 3", "show Clark", "get LevelMenuA CUILevelMenu.enabled",
			"get OptionsMenu CUIOptionsMenu.enabled", "get Clark ClarkControlBrain.controlsActive");
		Assert.True(g.printed(result));
		g.noErrors();
	}

	// Right once: Yes; twice: the box itself, which answers No
	[Theory]
	[InlineData(1, true)]
	[InlineData(2, false)]
	public void leaveAsksYesOrNo(int right, bool yes)
	{
		// Down three times on the game menu picks leave, which opens the Yes/No box.
		Game g = keys(pick(boot(), 0).run("key Escape", "wait 2"), "DownArrow", 3).run("key Return", "wait 2");
		Assert.True(on(g, "PopUpLeave", "CUIPopUpMenu"));
		keys(g, "RightArrow", right).run("key Return", "wait 3");
		// Only Yes ends at the End scene with the main menu and writes SaveLevel0.csg; No leaves
		// the game menu up.
		Assert.Equal(yes, g.printed("LoadLevel 35 (End)") && on(g, "MainMenu", "CUIMainMenu"));
		Assert.Equal(yes, File.Exists(Path.Combine("persistent", "SaveLevel0.csg")));
		Assert.Equal(!yes, on(g, "GameMenu", "CUIGameMenu"));
		g.noErrors();
	}

	[Fact]
	public void levelCompleteUnlocksLevel2SavesAndShowsTheNextMenu()
	{
		// From the locked start, finishing level 1 unlocks index 1. In the save, the first Int32
		// (the current level) is 2 and flags 4 to 6 read 1, 1, 0: levels 1 and 2 open, level 3
		// not.
		Game g = completeLevel1(boot(main: locked));
		Assert.True(on(g, "NextMenu", "CUINextMenu"));
		Assert.True(main.unlockedLevels[1]);
		byte[] b = File.ReadAllBytes(save);
		Assert.Equal(2, BitConverter.ToInt32(b, 0));
		Assert.Equal(new byte[] { 1, 1, 0 }, new[] { b[4], b[5], b[6] });
	}

	// the Next menu after level 1, selector on its last item (3 Next or Shop): Left moves to Select, Replay, Main
	[Theory]
	[InlineData(License.Trial, 0, "ShopMenu CUIShopMenu.enabled = True")]
	[InlineData(License.TrialExtended, 0, "LoadLevel 27 ")]
	[InlineData(License.Trial, 1, "LevelMenuA CUILevelMenu.enabled = True")]
	[InlineData(License.Trial, 2, "Clark: active=true pos=(0.0, 0.0, 0.0)")]
	[InlineData(License.Trial, 3, "MainMenu CUIMainMenu.enabled = True")]
	public void nextMenuItems(License licence, int left, string result)
	{
		Game g = boot(android);
		main.license = licence;
		// Left counts back from the last item: 0 stays on Next or Shop (the shop under Trial,
		// level 27 under TrialExtended), 1 Select, 2 Replay, 3 Main.
		keys(completeLevel1(g), "LeftArrow", left).run("key Return", "wait 3", "get ShopMenu CUIShopMenu.enabled",
			"get LevelMenuA CUILevelMenu.enabled", "get MainMenu CUIMainMenu.enabled", "show Clark");
		Assert.True(g.printed(result));
	}

	// leaving a level from the level scene: the cut scenes after 11 (unlocks on the second level page), 19 (the third
	// page) and 26 (the last level: nothing left to unlock); the end scene after 34
	[Theory]
	[InlineData(11, 30)]
	[InlineData(19, 32)]
	[InlineData(26, 34)]
	[InlineData(34, 35)]
	public void leavingALevelRoutesToItsCutScene(int level, int scene)
	{
		Game g = pick(boot(), 0);
		// Called directly while level 1 runs; each row's level must lead to its scene: 11 to 30,
		// 19 to 32, 26 to 34, 34 to 35.
		main.leaveLevel(level);
		g.run("wait 2");
		Assert.True(g.printed("LoadLevel " + scene + " "));
	}

	[Theory]
	[InlineData(2, false, false, 27)]
	[InlineData(5, false, false, 5)]
	[InlineData(30, true, false, 11)]
	[InlineData(31, false, false, 31)]
	[InlineData(31, false, true, 12)]
	public void loadLevelRoutesThroughTheCutScenes(int level, bool replay, bool leaveCutScene, int scene)
	{
		Game g = new Game("menus");
		// Called with no wait after the Game starts: level 2 routes to 27, 5 stays 5, 30 with
		// replay goes to 11, and 31 goes to 31 or, with leaveCutScene, to 12.
		CUICommonHelper.loadLevel(level, replay, leaveCutScene);
		Assert.True(g.run("frames 1").printed("LoadLevel " + scene + " "));
	}

	[Fact]
	public void optionsCycleLanguagesToggleSoundAndOpenControls()
	{
		Game g = pick(boot(), 2);
		// Each Return moves the language one step in this order, ending on Eng, and the main
		// buttons' texture follows: for example, Ger gives "GER_MainButtonsHD". The German row
		// also checks a dialog line in German.
		foreach (DialogLanguage l in new[] { DialogLanguage.Ger, DialogLanguage.Esp, DialogLanguage.Fra, DialogLanguage.Rus, DialogLanguage.Ita, DialogLanguage.Eng })
		{
			g.run("key Return", "frames 2");
			Assert.Equal(l, Common.language);
			Assert.Equal(l.ToString().ToUpper() + "_MainButtonsHD", main.menuMain.uiMaterial.mainTexture.name);
			if (l == DialogLanguage.Ger) Assert.Contains("drüben", DialogBoxManager.Instance.GetDialogInfo("001_1.1.1").speachTextA);
		}
		// The next item toggles sound, which pauses AudioListener; the one after opens the
		// controls, and Escape returns to the options.
		keys(g, "DownArrow", 1).run("key Return", "frames 2");
		Assert.True(AudioListener.pause);
		keys(g, "DownArrow", 1).run("key Return", "wait 2");
		Assert.True(on(g, "ControlsMenu", "CUIControlsMenu"));
		g.run("key Escape", "wait 2");
		Assert.True(on(g, "OptionsMenu", "CUIOptionsMenu"));
		g.noErrors();
	}

	[Fact]
	public void restoreAsksBillingWhichFindsNothingSoTrialStays()
	{
		// Down three times picks restore; Right once and Return confirm. The dialog shows, and
		// three seconds later the licence is still Trial with the options back.
		Game g = keys(pick(boot(android), 2), "DownArrow", 3).run("key Return", "wait 2");
		keys(g, "RightArrow", 1).run("key Return", "wait 1");
		Assert.True(on(g, "ShopMoment", "CUIDialogBox"));
		g.run("wait 3");
		Assert.Equal(License.Trial, main.license);
		Assert.True(on(g, "OptionsMenu", "CUIOptionsMenu"));
	}

	[Fact]
	public void creditsScrollAndGoBack()
	{
		Game g = boot();
		// Full turns item 3 into the credits, which scroll the holder up about 200 in two seconds
		// (compared to zero decimal places).
		main.license = License.Full;
		pick(g, 3);
		Assert.True(on(g, "CreditsMenu", "CUICreditsMenu"));
		float y = Host.find("CreditsHolder").transform.position.y;
		g.run("wait 2");
		Assert.Equal(y + 200f, Host.find("CreditsHolder").transform.position.y, 0);
		g.run("key Return", "wait 2");
		Assert.True(on(g, "MainMenu", "CUIMainMenu"));
	}

	[Fact]
	public void cutSceneCameraTakesTheAudioListener()
	{
		Game g = boot();
		// Under TrialExtended, Play loads scene 27, and the audio manager is then a child of
		// CutCamera.
		main.license = License.TrialExtended;
		pick(g, 0);
		Assert.True(g.printed("LoadLevel 27 "));
		Assert.Equal("CutCamera", Host.find("AudioManager").transform.parent.name);
	}

	[Fact]
	public void shopTalkBoxesRotate()
	{
		Game g = pick(boot(android), 3);
		// One of the two talk boxes is on and the other off, and two seconds later the first one
		// has flipped.
		bool first = on(g, "ShopTalk1", "CUIDialogBox");
		Assert.NotEqual(first, on(g, "ShopTalk2", "CUIDialogBox"));
		g.run("wait 2");
		Assert.NotEqual(first, on(g, "ShopTalk1", "CUIDialogBox"));
	}

	[Fact]
	public void buyAsksBillingThePurchaseFailsAndTheShopSaysSo()
	{
		// The price shows; Return buys, the purchase reports failure, the error box shows, and the
		// licence stays Trial. Down once and Return lead back to the main menu.
		Game g = pick(boot(android), 3);
		Assert.True(g.printed("$4.99"));
		g.run("key Return", "wait 1");
		Assert.True(g.printed("SHOP MESSAGE P-SUCCESS False"));
		Assert.True(on(g, "ShopError", "CUIDialogBox"));
		Assert.Equal(License.Trial, main.license);
		keys(g, "DownArrow", 1).run("key Return", "wait 2");
		Assert.True(on(g, "MainMenu", "CUIMainMenu"));
	}

	// the billing stand-in's switch, set here alone (after the start, which turns it off): the purchase succeeds; the
	// shop thanks, the licence turns Full and is stored, level 2 opens, the main menu's shop item leads to the credits
	[Fact]
	public void buyWithAPurchaseThatSucceedsMakesTheGameFull()
	{
		Game g = pick(boot(android, locked), 3);
		// the test's own call; the next game starts with the stand-in's statics reset
		GoogleIAB.testPurchaseSucceeds = true;
		// After success the shop thanks and the licence is Full, stored as 1000 under "license",
		// with level 2 unlocked; item 3 then opens the credits.
		g.run("key Return", "frames 3");
		Assert.True(g.printed("SHOP MESSAGE R-VALID True"));
		Assert.True(on(g, "ShopThanks", "CUIDialogBox"));
		Assert.Equal(License.Full, main.license);
		Assert.Equal(1000, PlayerPrefs.GetInt("license"));
		Assert.True(main.unlockedLevels[1]);
		g.run("wait 3");
		Assert.True(on(g, "MainMenu", "CUIMainMenu"));
		Assert.True(on(pick(g, 3), "CreditsMenu", "CUICreditsMenu"));
		g.noErrors();
	}

	[Fact]
	public void shopWithoutAStoreOffersBackOnly()
	{
		// Without a store the only action is back, so Return returns to the main menu.
		Game g = pick(boot(), 3).run("key Return", "wait 3");
		Assert.True(on(g, "MainMenu", "CUIMainMenu"));
		g.noErrors();
	}

	[Fact]
	public void demoOnAPcOpensTheShopUrl()
	{
		Game g = boot();
		main.license = License.Demo;
		main.targetDevice = TargetDevice.PC;
		// The shop is rebuilt after the licence and device change so its items follow them; Up
		// once from the first item picks the one that opens the shop link.
		main.menuShop.rebuild();
		keys(pick(g, 3), "UpArrow", 1).run("key Return", "frames 2");
		Assert.True(g.printed("OpenURL http://www.shop.example/"));
	}

	[Fact]
	public void optionsAreSavedAndReadBackAtRestart()
	{
		// The first Return sets Ger, then Down and Return turn sound off, and Escape leaves. The
		// next Game with keepSave reads both back.
		keys(pick(boot(), 2).run("key Return", "frames 2"), "DownArrow", 1).run("key Return", "frames 2", "key Escape", "wait 1");
		new Game("menus", keepSave: true);
		Assert.Equal(DialogLanguage.Ger, Common.language);
		Assert.True(main.menuAudioManager.silentMode);
	}

	// SaveLevel.csg: Int32 current level, 26 unlock flags, Int32 language, Bool silent
	[Fact]
	public void saveFileRoundTrip()
	{
		Directory.CreateDirectory("persistent");
		// 4 + 26 + 4 + 1 = 35 bytes: b[0] = 7 is the current level, bytes 4 to 8 unlock levels 0
		// to 4, b[30] is the language's low byte, and b[34] is silent.
		byte[] b = new byte[35];
		b[0] = 7;
		for (int i = 4; i < 9; i++) b[i] = 1;
		b[30] = (byte)DialogLanguage.Rus;
		b[34] = 1;
		File.WriteAllBytes(save, b);
		new Game("menus", keepSave: true);
		Assert.Equal(7, main.levelCurrentIndex);
		Assert.True(main.unlockedLevels[4] && !main.unlockedLevels[5]);
		Assert.Equal(DialogLanguage.Rus, Common.language);
		Assert.True(AudioListener.pause);
		// Writing the state back must reproduce the same 35 bytes.
		main.saveCurrentState();
		Assert.Equal(b, File.ReadAllBytes(save));
	}

	[Fact]
	public void resetAllLevelsDeletesTheLevelSaves()
	{
		new Game("menus", main: locked);
		File.WriteAllText(Path.Combine("persistent", "SaveLevel3.csg"), "");
		// After unlocking up to 5, the reset deletes the per-level save and leaves the current
		// level at 2 with only the first flag set.
		main.unlockToLevel(5);
		main.resetAllLevels();
		Assert.False(File.Exists(Path.Combine("persistent", "SaveLevel3.csg")));
		Assert.Equal(new byte[] { 2, 0, 0, 0, 1, 0 }, File.ReadAllBytes(save)[0..6]);
	}

	[Fact]
	public void cloudSignsInStoresAndRestoresUnlockedLevels()
	{
		Game g = new Game("menus", android, main: locked);
		// On Android the cloud service is Ready as soon as the Game is created, and key 0 holds
		// "1".
		Assert.Equal(CloudGamingServiceStatus.Ready, CommonCloudGaming.mainInitManager.InitializationStatus);
		Assert.Equal("1", PlayGameServices.stateDataForKey(0));
		// Stored as "10"; after boot and Levels, indices 0 to 9 are unlocked, and byte 13 (4 + 9)
		// of the save is 1.
		PlayGameServices.setStateData("10", 0);
		pick(g.run("wait 12"), 1);
		Assert.True(main.unlockedLevels[9] && !main.unlockedLevels[10]);
		Assert.Equal(1, File.ReadAllBytes(save)[13]);
	}

	[Fact]
	public void billingAtLaunchFindsNothingOwnedSoTheLicenceStaysTrial()
	{
		// Three frames after the start the receipts call has been made, none is valid, and no
		// licence is stored.
		Game g = new Game("menus", android).run("frames 3");
		Assert.True((bool)g.get("LevelManager", "GoogleIAP.receiptsCall"));
		Assert.False((bool)g.get("LevelManager", "GoogleIAP.receiptsValid"));
		Assert.Equal(License.Trial, main.license);
		Assert.False(PlayerPrefs.HasKey("license"));
	}

	[Theory]
	[InlineData(1401628141, true)]
	[InlineData(2000000000, false)]
	public void pressExpireQuitsAtBootOnceTheDateHasPassed(int expiry, bool quits)
	{
		// With the smaller expiry the game prints Quit and its host finishes; with the larger one
		// it does not.
		Game g = new Game(main: "pressExpire=true unixExpirationSeconds=" + expiry).run("frames 1");
		Assert.Equal(quits, g.printed("] Quit") && g.host.finished);
	}
}
