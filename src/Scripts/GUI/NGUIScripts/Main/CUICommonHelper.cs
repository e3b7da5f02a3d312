/*
 * Maps a requested level index to the scene that is actually loaded, placing cut-scene scenes
 * before some levels and sending replays to other indices. The audio object is re-parented before
 * loading, an index past the build's scene count quits, and a loading screen is shown afterwards
 * for every index except 35.
 */
using UnityEngine;

/// <summary>
/// This class holds various mechanics needed for all distinct GUI elements.
/// </summary>
public static class CUICommonHelper {
    
    private const int cutScene01 = 27;
    private const int cutScene02 = 28;
    private const int cutScene03 = 29;
    private const int cutScene04 = 30;
    private const int cutScene05 = 31;
    private const int cutScene06 = 32;
    private const int cutScene07 = 33;
    private const int cutScene08 = 34;
    /// <summary>
    /// Used as a scene index (26) for level 34; it is unrelated to Application.levelCount.
    /// </summary>
    private const int levelCount = 26;
    /// <summary>
    /// These share values with cutScene05–08, so for example followCutScene04 and cutScene05 both
    /// name scene 31.
    /// </summary>
    private const int followCutScene04 = 31;
    private const int followCutScene05 = 32;
    private const int followCutScene06 = 33;
    private const int followCutScene07 = 34;
   

    public static void loadLevel(int levelIndex, bool replay, bool leaveCutScene)
    {
        // Takes the listener off any camera that glueListenerToClark attached it to, before the
        // scene changes.
        Common.mainManager.menuAudioManager.gameObject.transform.parent = Common.mainManager.gameObject.transform;

        if (levelIndex >= Application.levelCount)
        {
            Application.Quit();
        }

        // Normal path: 2, 4 and 7 load cut scenes 27, 28 and 29. For 30–34, a first play hides the
        // GUI and loads scenes 30–34, while a replay loads 11, 12, 19, 25 or 26. Example:
        // loadLevel(32, true, false) loads 19, and loadLevel(32, false, false) hides the GUI and
        // loads 32.
        if (leaveCutScene == false)
        {
            switch (levelIndex)
            {
                case 2:
                    Common.mainManager.hideGUI(true);
                    Application.LoadLevel(cutScene01);
                    break;
                case 4:
                    Application.LoadLevel(cutScene02);
                    Common.mainManager.hideGUI(true);
                    break;
                case 7:
                    Common.mainManager.hideGUI(true);
                    Application.LoadLevel(cutScene03);
                    break;
                case 30:
                    if (replay)
                    {
                        Application.LoadLevel(11);
                    }
                    else
                    {
                        Common.mainManager.hideGUI(true);
                        Application.LoadLevel(cutScene04);
                    }
                    break;
                case 31:
                    if (replay)
                    {
                        Application.LoadLevel(12);
                    }
                    else
                    {
                        Common.mainManager.hideGUI(true);
                        Application.LoadLevel(followCutScene04);
                    }
                    break;
                case 32:
                    if (replay)
                    {
                        Application.LoadLevel(19);
                    }
                    else
                    {
                        Common.mainManager.hideGUI(true);
                        Application.LoadLevel(followCutScene05);
                    }
                    break;
                case 33:
                    if (replay)
                    {
                        Application.LoadLevel(25);
                    }
                    else
                    {
                        Common.mainManager.hideGUI(true);
                        Application.LoadLevel(followCutScene06);
                    }
                    break;
                case 34:
                    if (replay)
                    {
                        Application.LoadLevel(levelCount);
                    }
                    else
                    {
                        Common.mainManager.hideGUI(true);
                        Application.LoadLevel(followCutScene07);
                    }
                    break;
                default:
                    Application.LoadLevel(levelIndex);
                    break;
            }
        }

        else
        {
            // Leaving a cut scene: 31→12, 32→13, 33→20, 34→26. Any other index, including 30,
            // loads unchanged and the GUI is not hidden.
            switch (levelIndex)
            {
                case 31:
                    Application.LoadLevel(12);
                    break;
                case 32:
                    Application.LoadLevel(13);
                    break;
                case 33:
                    Application.LoadLevel(20);
                    break;
                case 34:
                    Application.LoadLevel(levelCount);
                    break;
                default:
                    Application.LoadLevel(levelIndex);
                    break;
            }
        }

        // Index 35 gets no loading screen.
        if (levelIndex != 35)
        {
            Common.mainManager.showLoadingScreen(true);
        }
    }
}
