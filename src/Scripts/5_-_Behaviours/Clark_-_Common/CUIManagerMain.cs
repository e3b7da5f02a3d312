/*
 * Boots and runs the game's front end on one object that survives scene loads. Awake publishes
 * this instance and its input, texture, camera and screen settings through the static Common
 * class, loads or creates the save file, and then sets up every menu in turn. Each frame, Update
 * watches controller connection, switches the input mode, remaps control textures and rebuilds the
 * menus. Level progress lives in unlockedLevels and levelCurrentIndex. leaveLevel, the unlock
 * methods and cloud sync change it, and most of these paths end by writing the binary save and, on
 * Android, pushing the unlocked count to the cloud service.
 */
using System;
using System.Collections;

using UnityEngine;
using System.IO;

public class CUIManagerMain : MonoBehaviour {

    public enum ScreenResolution {
        P720, P1080}

    /// <summary>
    /// Number of level slots. It sizes unlockedLevels and bounds the per-level save files deleted
    /// in resetAllLevels. leaveLevel only unlocks indices below it, so 0 to 25.
    /// </summary>
    internal const int levelCount = 26;
    internal const int cutSceneCount = 8;
    private const int UI_LAYER = 24;
    public bool splitForGooglePlay = false;
    /// <summary>
    /// When set, Awake quits once the current UTC day number passes the day number of
    /// unixExpirationSeconds, which counts seconds since the Unix epoch.
    /// </summary>
    public bool pressExpire = false;
    public int unixExpirationSeconds = 1401628141;

    public string linkShopURL = "http://www.shop.example/";
    public string linkDesura = "http://www.shop.example/";
    public string linkGreenlight = "http://www.shop.example/";
    public string linkGog = "http://www.shop.example/";

    public TargetDevice targetDevice = TargetDevice.Console;
    public PixelDensity pixelDensity;
    public OverrideResolution overrideResolution;
    public bool forceTVSaveFrame = true;

    public AndroidEnvironment androidEnvironment = AndroidEnvironment.Ouya;
    public AndroidBTHD androidBTHD = AndroidBTHD.MogaProB;
    public WindowsVersion windows;
    public PCSeller pcSeller = PCSeller.None;

    private DeadzoneType deadzoneType = DeadzoneType.CircularClip;
    private float deadzone = 0.25f;
    private bool continiousScanning = true;

    internal SaveDataType saveType =  SaveDataType.ManualBinary;
    internal DeployPlatform platform = DeployPlatform.Generic;

    public Material mat_sellboard;
    public CUIMainMenu menuMain;
    public CUILevelMenu menuLevel_A;
    public CUILevelMenu menuLevel_B;
    public CUILevelMenu menuLevel_C;
    public CUIControlsMenu menuControls;
    public CUIOptionsMenu menuOptions;
    public CUINextMenu menuNext;
    public CUIShopMenu menuShop;
    public CUICreditsMenu menuCredits;
    public CUIDownloadMenu menuDownload;
    public CUIGameMenu menuGame;
    public CUIHudMenu menuHud;
    public CUIPopUpMenu menuPopUpLeave;
    public CUIPopUpMenu menuPopUpRestore;
    public CUILevelFade levelFader;
    public CUILevelFade menuFader;
    public CUILevelFade serverFade;
    public CUIClarkLogo clarkLogo;
    public CUIAudioManager menuAudioManager;
    public CUIManagerSprites[] shopSprites;
    public CUIManagerSprites[] logoSprites;
    public CUIManagerSprites downloadBackdrop;
    public CUIManagerSprites levelBackdrop;
    public CUIManagerSprites mainBackdrop;
    public UtilityFontCollection fontCollection;
    private DialogLanguage initialLanguage = DialogLanguage.Eng;

    private InputHandlerInterface touchInputHandler;
    private InputHandlerInterface deviceInputHandler;

    public License initialLicense;
    internal License license;
    internal IPurchase purchaseManager;

    public int levelsUnlocked = 25;
    public int levelsFree = 6;
    /// <summary>
    /// Chooses how leaveLevel splits levels across menus. Above 2, levels go to two menus: below
    /// 13, and the rest. Otherwise they go to three: below 8, below 16, and the rest.
    /// </summary>
    internal int levelMenuLines = 2;

    internal bool usesIAP = false;
    internal bool usesGPGS = false;
    internal bool usesAGC = false;
    internal bool usesGCenter = false;

    public bool develop;

    private GameObject uiCameraHolder;
    private Camera uiCamera;

    /// <summary>
    /// Bit mask with only bit 24 set, so the UI camera renders only objects on that layer.
    /// </summary>
    private LayerMask uiLayer = 1 << UI_LAYER;
    /// <summary>
    /// Main save file, persistentDataPath/SaveLevel.csg. pathStart, without the extension, is also
    /// the prefix of the per-level files removed in resetAllLevels.
    /// </summary>
    private string filePath;
    private string pathStart;
    internal GameStateLevelSave levelSaver;

    public bool unlockable = false;
    /// <summary>
    /// Level the player continues at, written first in the save file. Fresh or reset saves use 1
    /// under a Demo license and 2 otherwise.
    /// </summary>
    internal int levelCurrentIndex;
    /// <summary>
    /// One flag per level index, length levelCount, saved in order after levelCurrentIndex.
    /// </summary>
    internal bool[] unlockedLevels;

    /// <summary>
    /// Set through setClarkController and cleared in leaveLevel. Null means no character controller
    /// is connected.
    /// </summary>
    private ClarkControlBrain brainControl;

    internal void Awake() {
        // Both sides are reduced to whole days since the Unix epoch (milliseconds / 86,400,000 and
        // seconds / 86,400). The build therefore stops on the first day after the expiry day, not
        // at the exact second.
        long unixTime = GetGMTInMS() / 86400000;
        long expireTime = unixExpirationSeconds / 86400; 

        if(pressExpire && (unixTime > expireTime)){
            Application.Quit();
        }

        // Because the object survives scene loads, the menus, UI camera and Common references set
        // below stay in place while levels change.
        DontDestroyOnLoad(gameObject);

        Common.mainManager = this;
        touchInputHandler = gameObject.GetComponent<InputHandlerTouch>();
        deviceInputHandler = gameObject.GetComponent<InputHandlerOuya>();
        Common.padInput = gameObject.GetComponent<CUIPadInputOuya>();
        Common.padInput.setActive(true);

        // license can change later through setLicense. initialLicense keeps the inspector value
        // and still drives the IAP, shop and price tag choices below.
        license = initialLicense;

        // Languages without a case fall back to English. A language read from the save file
        // further down replaces this choice.
        switch (Application.systemLanguage) {
            case SystemLanguage.German:
                initialLanguage = DialogLanguage.Ger;
                break;
            case SystemLanguage.French:
                initialLanguage = DialogLanguage.Fra;
                break;
            case SystemLanguage.Spanish:
                initialLanguage = DialogLanguage.Esp;
                break;
            case SystemLanguage.Russian:
                initialLanguage = DialogLanguage.Rus;
                break;
            case SystemLanguage.Italian:
                initialLanguage = DialogLanguage.Ita;
                break;
            default:
                initialLanguage = DialogLanguage.Eng;
                break;
        }
        gameObject.AddComponent<GPGSMainInitializer>();

        switch (Application.platform) {
            case RuntimePlatform.Android:
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
                // In-app purchases are used only on Android, and only when the starting license is
                // neither Full nor Demo. The purchase manager is the GoogleIAP component on this
                // object.
                if ((this.initialLicense != License.Full) && (this.initialLicense != License.Demo)) {
                    purchaseManager = gameObject.GetComponent<GoogleIAP>();
                    usesIAP = true;
                }
                break;
            default:
                break;
        }

        // The input handler follows the device: touch for mobile, and the device handler for
        // console, PC and any other value. Update may switch it later.
        switch (targetDevice) {
            case TargetDevice.Mobile:
                Common.inputDevice = InputDevice.TouchScreen;
                Common.inputHandler = touchInputHandler;
                break;
            case TargetDevice.Console:
                Common.inputDevice = InputDevice.Controller;
                Common.inputHandler = deviceInputHandler;
                break;
            case TargetDevice.PC:
                Common.inputDevice = InputDevice.MouseKey;
                Common.inputHandler = deviceInputHandler;
                break;
            default:
                Common.inputDevice = InputDevice.Controller;
                Common.inputHandler = deviceInputHandler;
                break;
        }

        // Scale passed to the HUD setup. Low, or any other value, keeps 1.
        float densityModifier = 1f;
        switch (pixelDensity) {
            case PixelDensity.High:
                densityModifier = 1.3f;
                break;
            case PixelDensity.Medium:
                densityModifier = 1.15f;
                break;
            case PixelDensity.Low:
                densityModifier = 1f;
                break;
        }

        if(targetDevice == TargetDevice.Console || forceTVSaveFrame){
            Common.saveTVFrame = true;
        } else {
            Common.saveTVFrame = false;
        }
        
        if (overrideResolution == OverrideResolution.P720) {
            Common.scale720p = true;
        } else {
            Common.scale720p = false;
        }

        Common.nativeScreenW = Screen.width;
        Common.nativeScreenH = Screen.height;
        
        // With an override, the height is fixed and the width keeps the native aspect ratio. For
        // example, native 1920x1080 with P720 gives 720 / 1080 * 1920 = 1280 wide and a
        // screenScale of 0.667. The native size is stored first, so it stays known after
        // SetResolution.
        if (overrideResolution != OverrideResolution.None) {
            float resH, resW;
            switch (overrideResolution) {
                case OverrideResolution.P720:
                    resH = 720f;
                    break;
                case OverrideResolution.P480:
                    resH = 480f;
                    break;
                default:
                    resH = 1080f;
                    break;
            }
            resW = resH / Common.nativeScreenH * Common.nativeScreenW;
            Screen.SetResolution((int)resW, (int)resH, true);
            Common.setScreenW = resW;
            Common.setScreenH = resH;
            Common.screenScale = resH / Common.nativeScreenH;
        } else {
            Common.setScreenW = Common.nativeScreenW;
            Common.setScreenH = Common.nativeScreenH;
            Common.screenScale = 1f;
        }
        


        Application.targetFrameRate = 60;

        // Allocated before the save is read, because readStateManually fills it in place.
        unlockedLevels = new bool[levelCount];

        pathStart = getPathGeneric();
        filePath = pathStart+".csg";

        // If the save is missing, or its read throws an IOException (including a file that is too
        // short), defaults are used instead. With the default levelsUnlocked of 25, the loop marks
        // all 26 indices unlocked. The defaults are then written to disk and pushed to the cloud
        // at once.
        bool hasSave = false;
        if ( File.Exists(filePath) ) {
            hasSave = readStateManually();
        }
        if (!hasSave) {
            if(license == License.Demo){
                levelCurrentIndex = 1;
            } else {
                levelCurrentIndex = 2;
            }
            
            for (int i = 0; i < unlockedLevels.Length; i++) {
                if (i <= levelsUnlocked) {
                    unlockedLevels[i] = true;
                }
                else {
                    unlockedLevels[i] = false;
                }
            }
            writeStateManually();
            SyncGameToCloud();
        }

        // Textures and language come after the save is read, so the saved language is the one
        // loaded. setLanguage is told it runs in Awake because the menus are set up only further
        // down.
        fontCollection.setFonts(Common.setScreenW);

        Common.textureManager = new CUITextureManager(this);
        Common.textureManager.loadGenericTextures();
        Common.textureManager.mapControlsTextures(Common.inputDevice);
        setLanguage(initialLanguage, true);

        // Sell boards other than the blank one are shown only when the starting license is Demo.
        // Each seller also swaps linkShopURL for its own link.
        if(initialLicense != License.Demo){
            pcSeller = PCSeller.None;
        }

        switch(pcSeller){
            case PCSeller.None:
                mat_sellboard.mainTexture = Resources.Load("PriceTag_Blank", typeof(Texture)) as Texture;
            break;
            case PCSeller.Greenlight:
                linkShopURL = linkGreenlight;
                mat_sellboard.mainTexture = Resources.Load("PriceTag_Blank_GetIntoGreenlight", typeof(Texture)) as Texture;
            break;
            case PCSeller.Desura:
                linkShopURL = linkDesura;
                mat_sellboard.mainTexture = Resources.Load("PriceTag_Blank_Desura", typeof(Texture)) as Texture;
            break;
            case PCSeller.Gog:
                linkShopURL = linkGog;
                mat_sellboard.mainTexture = Resources.Load("PriceTag_Blank_GOG", typeof(Texture)) as Texture;
            break;
        }
        // Re-applies the silent flag, which may have just been read from the save.
        menuAudioManager.setSilentMode(menuAudioManager.silentMode);

        // The UI camera draws only the UI layer, over cameras with lower depth, and clears depth
        // alone so the scene behind stays visible. Its orthographic size is half the screen height
        // and it sits at (width/2, -height/2). One world unit is therefore one pixel, with x
        // running from 0 to width leftwards-to-right and y from 0 down to -height from the top.
        uiCameraHolder = new GameObject();
        uiCameraHolder.transform.parent = gameObject.transform;
        uiCameraHolder.AddComponent("Camera");
        uiCamera = uiCameraHolder.camera;
        Common.menuCamera = uiCamera;
        uiCamera.name = "UICamera";
        uiCamera.clearFlags = CameraClearFlags.Depth;
        uiCamera.nearClipPlane = 0.3f;
        uiCamera.farClipPlane = 50;
        uiCamera.depth = 100;
        uiCamera.rect = new Rect(0, 0, 1, 1);
        uiCamera.orthographic = true;
        uiCamera.orthographicSize = Screen.height / 2;
        uiCamera.transform.position = new Vector3(Screen.width / 2, -Screen.height / 2, -10);
        uiCamera.cullingMask = uiLayer;

        // Menus are set up only after Common, the textures, the language and the UI camera are in
        // place.
        menuMain.setUp(this);
        menuLevel_A.setUp(this, 1);
        menuLevel_B.setUp(this, 2);
        menuLevel_C.setUp(this, 3);
        menuOptions.setUp(this);
        menuControls.setUp(this);
        menuGame.setUp(this);
        menuHud.setUp(this, densityModifier);
        menuNext.setUp(this);
        // The shop is set up when purchases are used or the starting license is not Full. A Full
        // license without IAP disables it instead.
        if (usesIAP || initialLicense != License.Full) {
            menuShop.setUp(this);
        } else {
            menuShop.enabled = false;
        }
        menuCredits.setUp(this);
        menuPopUpRestore.setUp(this);
        menuPopUpLeave.setUp(this);
        menuDownload.setUp(this);
        levelFader.setUp(this, true);
        menuFader.setUp(this, false);
        serverFade.setUp(this, false);
        serverFade.shutDownFade();
        clarkLogo.setUp(this);
        menuAudioManager.setUp(this);
    }

    /// <summary>
    /// Milliseconds since the Unix epoch, taken from the local clock converted to UTC.
    /// </summary>
    public long GetGMTInMS() {
         TimeSpan elapsedTime = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
     
         return (long)elapsedTime.TotalMilliseconds;
     }


     /// <summary>
     /// Runs after Awake, so the cloud restore merges into the state Awake loaded or created. It
     /// then configures ControlFreak and polls the controllers once.
     /// </summary>
     internal void Start(){
        SyncGameFromCloud();

        ControlFreak.SetPlatformParameters(windows, androidEnvironment, androidBTHD);
        ControlFreak.SetContinuousScanning(continiousScanning);
        ControlFreak.SetDeadzone(deadzoneType, deadzone);
         
         
        ControlFreak.SetContinuousScanning(true);
        ControlFreak.ResetInput();
        ControlFreak.UpdateControllers();
     }

    /// <summary>
    /// Each frame refreshes the cloud status flag and the controller state. A connected controller
    /// moves touch or mouse/key input to controller mode. With none connected, controller mode
    /// falls back to keyboard on PC and console, and to touch on mobile. The checks make a switch
    /// happen only on the frame the state changes.
    /// </summary>
    internal void Update() {
        CheckSocialGamingState();
        ControlFreak.UpdateControllers();
         if (ControlFreak.GetControllerConnection()) {
             switch (Common.inputDevice) {
                 case InputDevice.TouchScreen:
                     swapToController(true);
                     break;
                 case InputDevice.MouseKey:
                     swapToController(false);
                     break;
             }
         } else {
             if (Common.inputDevice == InputDevice.Controller && (targetDevice == TargetDevice.PC || targetDevice == TargetDevice.Console)) {
                 swapToKeyboard();
             } else if (Common.inputDevice == InputDevice.Controller && targetDevice == TargetDevice.Mobile) {
                 swapToTouch();
             }
         }
    }

    /// <summary>
    /// Called by Unity after a scene load. It hides the loading screen if the main menu is still
    /// marked as loading.
    /// </summary>
    internal void OnLevelWasLoaded(){
        if (menuMain.loading == true) {
            menuMain.showLoadingScreen(false);
        }
    }

    private void SetKindleScreen() {
        if(SystemInfo.deviceModel == "Amazon KFAPWA" || SystemInfo.deviceModel == "Amazon KFAPWI" || SystemInfo.deviceModel == "Amazon KFTHWA" || SystemInfo.deviceModel == "Amazon KFTHWI" || SystemInfo.deviceModel == "Amazon KFSOWI"){
            if(Screen.orientation == ScreenOrientation.LandscapeRight){
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }
        }
    }

    /// <summary>
    /// The result of resetting the outgoing device handler is handed to the touch handler's
    /// setScanActive before the touch handler becomes current.
    /// </summary>
    private void swapToTouch() {
        touchInputHandler.setScanActive(deviceInputHandler.resetInput());
        Common.inputHandler = touchInputHandler;
        Common.inputDevice = InputDevice.TouchScreen;
        Common.textureManager.mapControlsTextures(InputDevice.TouchScreen);
        rebuildAllMenues(true);
    }

    /// <summary>
    /// The handler is exchanged only when coming from touch. In this class, mouse/key mode is only
    /// entered while deviceInputHandler is current, so from there only the device kind and textures
    /// change.
    /// </summary>
    private void swapToController(bool fromTouch) {
        if (fromTouch) {
            deviceInputHandler.setScanActive(touchInputHandler.resetInput());
            Common.inputHandler = deviceInputHandler;
        }
        Common.inputDevice = InputDevice.Controller;
        Common.textureManager.mapControlsTextures(InputDevice.Controller);
        rebuildAllMenues(true);
    }

    private void swapToKeyboard() {
        Common.inputDevice = InputDevice.MouseKey;
        Common.textureManager.mapControlsTextures(InputDevice.MouseKey);
        rebuildAllMenues(true);
    }

    /// <summary>
    /// Rebuilds the menus whose content depends on the input device or language; the options,
    /// pop-up and download menus are not rebuilt. The shop is rebuilt only when inputChange is true
    /// and IAP is in use, so callers that only changed unlocks pass false.
    /// </summary>
    private void rebuildAllMenues(bool inputChange) {
        menuMain.rebuild();
        menuLevel_A.rebuild();
        menuLevel_B.rebuild();
        menuLevel_C.rebuild();
        menuControls.rebuild();
        menuCredits.rebuild();
        menuGame.rebuild();
        menuNext.rebuild();
        menuHud.rebuild();
        if (inputChange) {
            if (usesIAP) {
                menuShop.rebuild();
            }
        }
    }

    internal void hideGUI(bool hide) {
        menuHud.hideMenu(hide);
    }

    internal void showLoadingScreen(bool loading) {
        menuMain.showLoadingScreen(loading);
    }

    /// <summary>
    /// Stores the choice in initialLanguage, which is the value writeStateManually saves. Textures
    /// and dialog text reload only when the language differs from Common.language. During Awake the
    /// menu rebuild is skipped because the menus are not set up yet.
    /// </summary>
    internal void setLanguage(DialogLanguage selectedLanguage, bool atAwake) {
        initialLanguage = selectedLanguage;
        if (Common.language != selectedLanguage) {
            Common.language = selectedLanguage;
            Common.textureManager.loadLanguageTextures(selectedLanguage);
            DialogBoxManager.Instance.LoadLanguage(selectedLanguage);
            if (!atAwake) rebuildAllMenues(true);
        }
    }

    /// <summary>
    /// Called when a level's character controller appears. It also attaches the audio listener to
    /// the figure transform held in Common.
    /// </summary>
    internal void setClarkController(ClarkControlBrain control) {
        brainControl = control;
        menuAudioManager.glueListenerToClark(Common.clarkFigure_trans);
    }

    internal void setContollerActivity(bool active) {
        if (brainControl != null) {
            brainControl.setControllerActivity(active, false);
        }
    }

    /// <summary>
    /// Coroutine that checks once per frame until setClarkController has supplied a controller,
    /// then enables it. It keeps waiting as long as none arrives.
    /// </summary>
    internal IEnumerator waitForSceneConnection() {
        while (brainControl == null) {
            yield return null;
        }
        setContollerActivity(true);
    }

    /// <summary>
    /// Each frame, sets usesGPGS to whether the cloud gaming init manager exists and reports Ready.
    /// </summary>
    private void CheckSocialGamingState() {
        if ((null != CommonCloudGaming.mainInitManager)
            && (CloudGamingServiceStatus.Ready == CommonCloudGaming.mainInitManager.InitializationStatus)) {
            if (!usesGPGS) {
                usesGPGS = true;
            }
        } else {
            if (usesGPGS) {
                usesGPGS = false;
            }
        }
    }

    /// <summary>
    /// Pushes only the count of unlocked entries, not which ones. The push happens only on Android,
    /// once the cloud sync manager is initialized.
    /// </summary>
    internal void SyncGameToCloud() {
        int unlockedLevelsCount = 0;
        for (int i = 0; i < unlockedLevels.Length; ++i) {
            if (unlockedLevels[i]) {
                ++unlockedLevelsCount;
            }
        }
   
        if (Application.platform == RuntimePlatform.Android
            && null != CommonCloudGaming.cloudSyncManager && CommonCloudGaming.cloudSyncManager.Initialized) {
   
            CommonCloudGaming.cloudSyncManager.StoreGameStateToCloud(unlockedLevelsCount, 1, -1000);
        }
    }

    internal void SyncGameFromCloud() {
        if (Application.platform == RuntimePlatform.Android
            && null != CommonCloudGaming.cloudSyncManager && CommonCloudGaming.cloudSyncManager.Initialized) {
            SyncGameFromCloud(CommonCloudGaming.cloudSyncManager.RestoreGameStateFromCloud());
        }
    }

    /// <summary>
    /// Merges from the cloud by count: the first cloudGameState.unlockedLevels indices are
    /// unlocked, and nothing is ever locked. For example, a count of 5 sets indices 0–4. Any count
    /// above zero triggers a save, even if those levels were already unlocked. The local file is
    /// rewritten and the menus rebuilt, without a cloud push.
    /// </summary>
    internal void SyncGameFromCloud(CloudGameState cloudGameState) {
        bool needTosSaveCurrentState = false;
        for (int i = 0; i < unlockedLevels.Length; ++i) {
            if (i < cloudGameState.unlockedLevels) {
                unlockedLevels[i] = true;
                needTosSaveCurrentState = true;
            }
        }
        if (needTosSaveCurrentState) {
            rebuildAllMenues(false);
            writeStateManually();
        }
    }

    /// <summary>
    /// On the Windows player the process is killed outright. Other platforms use Application.Quit.
    /// </summary>
    internal void QuitClarc(){
        if(Application.platform == RuntimePlatform.WindowsPlayer){
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        } else {
            Application.Quit();
        }
    }

    /// <summary>
    /// Unlocks every index from 0 up to and including levelIndex, so levelIndex must be below
    /// levelCount; leaveLevel checks this before calling. It then saves, which also pushes to the
    /// cloud, and rebuilds only the three level menus.
    /// </summary>
    internal void unlockToLevel(int levelIndex) {
        for (int i = 0; i <= levelIndex; i++) {
            unlockedLevels[i] = true;
        }
        saveCurrentState();
        menuLevel_A.rebuild();
        menuLevel_B.rebuild();
        menuLevel_C.rebuild();
    }

    /// <summary>
    /// Setting levelsUnlocked to 25 makes a later resetAllLevels keep every level unlocked, since
    /// its i &lt;= levelsUnlocked check then covers all 26 indices.
    /// </summary>
    internal void unlockAllLevels() {
        levelsUnlocked = 25;
        for (int i = 0; i < unlockedLevels.Length; i++) {
                unlockedLevels[i] = true;
            }
        saveCurrentState();
        rebuildAllMenues(false);
    }

    /// <summary>
    /// Every license except Trial unlocks index 1. The flag changes only in memory and reaches the
    /// save file with the next write. Menus are rebuilt without the shop.
    /// </summary>
    internal void setLicense(License license) {
        this.license = license;
        switch (license) {
            case License.Full:
                unlockedLevels[1] = true;
                break;
            case License.Demo:
                unlockedLevels[1] = true;
                break;
            case License.Trial:
                break;
            case License.TrialExtended:
                unlockedLevels[1] = true;
                break;
            case License.AddOn1:
                unlockedLevels[1] = true;
                break;
            case License.AddOn2:
                unlockedLevels[1] = true;
                break;
            case License.AddOn3:
                unlockedLevels[1] = true;
                break;
        }
        rebuildAllMenues(false);
    }

    internal void setLevelSaver(GameStateLevelSave saver) {
        levelSaver = saver;
    }

    internal void resetLevel() {
        levelSaver.resetLevelSave();
    }

    internal void saveCurrentState() {
        saveCurrentState(levelCurrentIndex);
    }

    /// <summary>
    /// Records the level to continue at, then writes the save file and pushes the unlocked count.
    /// </summary>
    internal void saveCurrentState(int levelIndex) {
        levelCurrentIndex = levelIndex;
        writeStateManually();
        SyncGameToCloud();
    }
    
    /// <summary>
    /// Deletes the main save and each per-level file named pathStart plus the index, e.g.
    /// SaveLevel3.csg for index 3. It then restores the default unlocks, writes a fresh main save
    /// and rebuilds the menus.
    /// </summary>
    internal void resetAllLevels() {
        if (license == License.Demo) {
            levelCurrentIndex = 1;
        } else {
            levelCurrentIndex = 2;
        }
        if ( File.Exists(pathStart+".csg") ) {
            File.Delete(pathStart+".csg");
        }
        for (int i = 0; i < levelCount; i++) {
            if ( File.Exists(pathStart+i+".csg") ) {
                File.Delete(pathStart+i+".csg");
            }
        }
        for (int i = 0; i < unlockedLevels.Length; i++) {
            if (i <= levelsUnlocked) {
                unlockedLevels[i] = true;
            } else {
                unlockedLevels[i] = false;
            }
        }
        saveCurrentState();
        rebuildAllMenues(false);
    }

    /// <summary>
    /// Hands the audio listener back to the menu, disconnects the character controller and starts
    /// the fade-out before branching on the scene index.
    /// </summary>
    internal void leaveLevel(int levelIndex) {
        menuAudioManager.glueListenerToMenu();
        bool hasEnded = false;
        bool hasCutScene = false;
        bool wasExtra = false;
        if (brainControl != null) {
            setContollerActivity(false);
            brainControl = null;
        }
        levelFader.startFadeOut();
        // The switch tests the original index. 30, 31 and 32 map back to 11, 12 and 19, the levels
        // whose exit loads them, and 33 maps to levelCount; all four skip unlocking. Leaving 11,
        // 12, 19, 25 or 26 loads scene 30 to 34 after a second instead of showing the menu.
        // Leaving 34 loads scene 35 and moves the main menu to Next.
        switch (levelIndex) {
            case 30:
                levelIndex = 11;
                wasExtra = true;
                break;
            case 31:
                levelIndex = 12;
                wasExtra = true;
                break;
            case 32:
                levelIndex = 19;
                wasExtra = true;
                break;
            case 33:
                levelIndex = levelCount;
                wasExtra = true;
                break;
            case 34:
                hasEnded = true;
                Application.LoadLevel(35);
                menuMain.moveMenuIn(Menu.Next);
                break;
            case 11:
                hasCutScene = true;
                StartCoroutine(delayCutSceneLoad(30));
                break;
            case 12:
                hasCutScene = true;
                StartCoroutine(delayCutSceneLoad(31));
                break;
            case 19:
                hasCutScene = true;
                StartCoroutine(delayCutSceneLoad(32));
                break;
            case 25:
                hasCutScene = true;
                StartCoroutine(delayCutSceneLoad(33));
                break;
            case 26:
                hasCutScene = true;
                StartCoroutine(delayCutSceneLoad(34));
                break;
        }

        // A normal exit unlocks up to the level just left. For example, leaving level 11 unlocks
        // 0–11 and marks 11 on menuLevel_B with the default two menu lines. Index 26, 34 and the
        // extras are skipped. The level saver is then locked and its progress cleared.
        if ((!wasExtra) && (levelIndex < levelCount)) {
            unlockToLevel(levelIndex);
            if (levelMenuLines > 2) {
                if (levelIndex < 13) {
                    menuLevel_A.unlockLevel(levelIndex);
                } else {
                    menuLevel_B.unlockLevel(levelIndex);
                }
            } else {
                if (levelIndex < 8) {
                    menuLevel_A.unlockLevel(levelIndex);
                } else if (levelIndex < 16) {
                    menuLevel_B.unlockLevel(levelIndex);
                } else {
                    menuLevel_C.unlockLevel(levelIndex);
                }
            }
            writeStateManually();
            SyncGameToCloud();
            levelSaver.lockLevel();
            levelSaver.resetLevelSave();
        }

        // Only plain level exits return to the menu here. The cut scene and ending branches load
        // another scene instead.
        if (!hasEnded && !hasCutScene) {
            StartCoroutine(delayLevelMenuIn());
        }
    }

    /// <summary>
    /// After the one-second fade, shows the Next menu and records the scene after the current one
    /// as the level to continue at; e.g. loaded scene 5 stores 6.
    /// </summary>
    internal IEnumerator delayLevelMenuIn() {
        yield return new WaitForSeconds(1f);
        menuNext.moveMenuIn(Menu.Hud);
        int currentLevel = Application.loadedLevel + 1;
        saveCurrentState(currentLevel);
    }

    /// <summary>
    /// Waits out the one-second fade before loading the given scene index.
    /// </summary>
    internal IEnumerator delayCutSceneLoad(int cutScene) {
        yield return new WaitForSeconds(1f);
        CUICommonHelper.loadLevel(cutScene, false, false);
    }

    private string getPathGeneric() {
        string path = Application.persistentDataPath + "/SaveLevel";
        return path;
    }

    /// <summary>
    /// Save layout, in order: levelCurrentIndex as Int32, one Boolean per unlockedLevels entry, the
    /// language as Int32, then the silent flag. BinaryWriter writes a Boolean as one byte, so with
    /// 26 levels the file is 35 bytes. FileMode.Create replaces any old file. Only IOException is
    /// caught; it is logged and reported as false.
    /// </summary>
    private bool writeStateManually() {
        bool success = true;
        try {
            FileStream stream = new FileStream(filePath, FileMode.Create);
            BinaryWriter bin = new BinaryWriter(stream);
            bin.Write(levelCurrentIndex);
            for (int i = 0; i < unlockedLevels.Length; i++) {
                bin.Write(unlockedLevels[i]);
            }
            bin.Write((int)initialLanguage);
            bin.Write(menuAudioManager.silentMode);
            bin.Close();
        } catch (IOException e) {
            Debug.Log("File writing error!");
            Debug.Log(e.Message);
            success = false;
        }
        return success;
    }

    /// <summary>
    /// Reads the fields in exactly the order writeStateManually writes them. A file too short for
    /// levelCount flags ends in an EndOfStreamException, which is an IOException, so the method
    /// returns false. Fields read before the failure keep their new values.
    /// </summary>
    private bool readStateManually() {
        bool success = true;
        if (File.Exists(filePath)) {
            FileStream stream = new FileStream(filePath, FileMode.Open);
            BinaryReader bin = new BinaryReader(stream);
            try {
                levelCurrentIndex = bin.ReadInt32();
                for (int i = 0; i < unlockedLevels.Length; i++) {
                    unlockedLevels[i] = bin.ReadBoolean();
                }
                initialLanguage = (DialogLanguage) bin.ReadInt32();
                menuAudioManager.silentMode = bin.ReadBoolean();
                bin.Close();
            } catch (IOException e) {
                Debug.Log("File reading error!");
                Debug.Log(e.Message);
                bin.Close();
                success = false;
            }
        } else {
            success = false;
        }
        return success;
    }
}
