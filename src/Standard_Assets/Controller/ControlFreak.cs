/*
 * Turns Unity's joystick name list into one map object per slot and answers button, axis and stick
 * queries through the map of the asked player. UpdateControllers fills the slots on its first
 * call, or on every call while continuous scanning is on, choosing a map type from the pad's
 * reported name, the running platform and the stored platform settings. It then has each present
 * map scan its pad. The readers find a slot by player number minus one and give false, zero or a
 * zero vector when that slot is empty. Platform settings affect only maps built after they are
 * set, and the dead zone applies to every later stick read.
 */
using UnityEngine;

// Gamepad facade: one key map (Map_*) per plugged-in pad, Joy1 = Player.P01.
public static class ControlFreak
{
    /// <summary>
    /// Handed to every map that createMap builds; its effect lies in the map classes.
    /// </summary>
    private const float triggerThreshold = 0.2f;

    /// <summary>
    /// Slot i holds the map for joystick i and is read for the player whose enum value is i + 1;
    /// slots past the reported names stay null.
    /// </summary>
    private static Map_CommonController[] maps = new Map_CommonController[11];
    /// <summary>
    /// These three are read only by findMapType, so changing them alters only maps created at a
    /// later scan.
    /// </summary>
    private static WindowsVersion windows;
    private static AndroidEnvironment androidEnvironment;
    private static AndroidBTHD androidBTHD;
    /// <summary>
    /// scanned makes the first UpdateControllers build the slots even while continuous scanning is
    /// off; after that, slots stay as they are unless continuous is set.
    /// </summary>
    private static bool continuousScanning;
    private static bool scanned;
    /// <summary>
    /// Compared against a stick vector's length in GetJoystick; at its default of 0 nothing is
    /// clipped.
    /// </summary>
    private static float deadzone;

    public static void SetPlatformParameters(WindowsVersion windowsVersion, AndroidEnvironment environment, AndroidBTHD bthd)
    {
        windows = windowsVersion;
        androidEnvironment = environment;
        androidBTHD = bthd;
    }

    public static void SetContinuousScanning(bool continuous)
    {
        continuousScanning = continuous;
    }

    // CircularClip is the only dead zone shape: inside the circle a stick reads as idle.
    public static void SetDeadzone(DeadzoneType type, float value)
    {
        deadzone = value;
    }

    public static void ResetInput()
    {
        foreach (Map_CommonController map in maps)
        {
            if (map != null)
            {
                map.ResetControllerCache();
            }
        }
    }

    public static void UpdateControllers()
    {
        // With continuous scanning off this block runs once, so a pad plugged in later gets no
        // map.
        if (continuousScanning || !scanned)
        {
            scanned = true;
            string[] names = Input.GetJoystickNames();
            for (int i = 0; i < maps.Length; i++)
            {
                // An empty name, as Unity reports for a pad that has gone away, clears the slot
                // just as a missing entry does.
                if (i < names.Length && names[i] != "")
                {
                    ControllerMapType type = findMapType(names[i]);
                    // A map is kept while the pad in its slot still resolves to the same type, so
                    // its state survives a rescan; e.g. a 360 pad replaced by an Ouya pad in slot
                    // 0 on Windows 7 gets a new WIN7_OuyaController map.
                    if (maps[i] == null || !maps[i].CompareControllerType(type))
                    {
                        maps[i] = createMap(type, i);
                    }
                }
                else
                {
                    maps[i] = null;
                }
            }
        }
        // Every present map scans on every call, whether or not the slots were rebuilt above.
        foreach (Map_CommonController map in maps)
        {
            if (map != null)
            {
                map.ScanController();
            }
        }
    }

    public static bool GetControllerConnection()
    {
        // Only slot 0 is checked, so pads in the other slots alone still give false.
        return maps[0] != null;
    }

    public static bool GetButtonDown(ControllerButton button, Player player)
    {
        // (int)player must be 1 to 11; 0 gives index -1 and a larger value runs past the array,
        // and both throw.
        Map_CommonController map = maps[(int)player - 1];
        return map != null && map.GetButton(button, ButtonAction.DownFrame);
    }

    public static bool GetButtonUp(ControllerButton button, Player player)
    {
        Map_CommonController map = maps[(int)player - 1];
        return map != null && map.GetButton(button, ButtonAction.UpFrame);
    }

    public static float GetAxis(ControllerAxis axis, Player player)
    {
        Map_CommonController map = maps[(int)player - 1];
        return map != null ? map.GetAxis(axis) : 0f;
    }

    public static Vector2 GetJoystick(ControllerStick stick, Player player)
    {
        Vector2 v;
        switch (stick)
        {
            case ControllerStick.LeftStick:
                v = new Vector2(GetAxis(ControllerAxis.LX, player), GetAxis(ControllerAxis.LY, player));
                break;
            case ControllerStick.RightStick:
                v = new Vector2(GetAxis(ControllerAxis.RX, player), GetAxis(ControllerAxis.RY, player));
                break;
            default:
                v = new Vector2(GetAxis(ControllerAxis.DX, player), GetAxis(ControllerAxis.DY, player));
                break;
        }
        // Inputs inside the dead zone become zero, others come back unscaled; with deadzone 0.2,
        // (0.1, 0.1) has length about 0.141 and gives zero, while (0.3, 0) is returned as is.
        return v.magnitude < deadzone ? Vector2.zero : v;
    }

    // Degrees 0..360 counterclockwise from right (90 = up), -1 when the stick is idle.
    public static float GetJoystickAngle(ControllerStick stick, Player player)
    {
        Vector2 v = GetJoystick(stick, player);
        // A zero vector here means an idle or clipped stick, so -1 marks no direction.
        if (v.sqrMagnitude == 0f)
        {
            return -1f;
        }
        float angle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
        // Atan2 gives -180..180; negatives move up by 360, e.g. (0, -1) gives -90, returned as
        // 270, and (-1, 0) gives 180.
        return angle < 0f ? angle + 360f : angle;
    }

    // The joystick names Unity reports for the supported pads, per platform.
    private static ControllerMapType findMapType(string name)
    {
        RuntimePlatform platform = Application.platform;
        bool win = platform == RuntimePlatform.WindowsPlayer || platform == RuntimePlatform.WindowsEditor;
        bool osx = platform == RuntimePlatform.OSXPlayer || platform == RuntimePlatform.OSXEditor;
        // Matching ignores case, and the order of the checks decides: a name holding both OUYA and
        // 360 gets an Ouya map.
        name = name.ToUpper();
        if (name.Contains("OUYA"))
        {
            if (win)
            {
                // On Windows the Ouya pad gets a Windows 7 map only when windows is Win7, and the
                // generic map otherwise.
                return windows == WindowsVersion.Win7 ? ControllerMapType.WIN7_OuyaController : ControllerMapType.GENERIC_OuyaController;
            }
            // Off Windows the Ouya map is used only when not on OS X and the Android environment
            // is Ouya; OS X and every other case get the generic map.
            return !osx && androidEnvironment == AndroidEnvironment.Ouya ? ControllerMapType.OUYA_OuyaController : ControllerMapType.GENERIC_OuyaController;
        }
        if (name.Contains("360"))
        {
            if (win)
            {
                return ControllerMapType.WIN78_XBox360;
            }
            if (osx)
            {
                return ControllerMapType.OSX_TattieBogle;
            }
            // Neither Windows nor OS X: the name picks the wireless or wired 360 map.
            return name.Contains("WIRELESS") ? ControllerMapType.OUYA_XBox360w : ControllerMapType.OUYA_XBox360;
        }
        if (name.Contains("PLAYSTATION"))
        {
            return osx ? ControllerMapType.OSX_PS3_DS : ControllerMapType.OUYA_PS3_DS;
        }
        // A MOGA name matches only on OS X or when androidBTHD is MogaProB; otherwise it falls
        // through to the later checks.
        if (name.Contains("MOGA") && (osx || androidBTHD == AndroidBTHD.MogaProB))
        {
            return ControllerMapType.OSX_MogaProB;
        }
        if (name.Contains("NVIDIA"))
        {
            return ControllerMapType.ANDROID_nVidiaShield;
        }
        if (name.Contains("GAMESTICK"))
        {
            return ControllerMapType.GSTICK_GamestickController;
        }
        return ControllerMapType.UnknownController;
    }

    private static Map_CommonController createMap(ControllerMapType type, int index)
    {
        // Each map type gets its own class, built with the slot index and the shared trigger
        // threshold; UnknownController and any type without a case get the unknown map.
        switch (type)
        {
            case ControllerMapType.OUYA_OuyaController: return new Map_OUYA_OuyaController(type, index, triggerThreshold);
            case ControllerMapType.OUYA_XBox360: return new Map_OUYA_XBox360(type, index, triggerThreshold);
            case ControllerMapType.OUYA_XBox360w: return new Map_OUYA_XBox360w(type, index, triggerThreshold);
            case ControllerMapType.OUYA_PS3_DS: return new Map_OUYA_PS3_DS(type, index, triggerThreshold);
            case ControllerMapType.WIN7_OuyaController: return new Map_WIN7_OuyaController(type, index, triggerThreshold);
            case ControllerMapType.WIN78_XBox360: return new Map_WIN78_XBox360(type, index, triggerThreshold);
            case ControllerMapType.OSX_PS3_DS: return new Map_OSX_PS3_DS(type, index, triggerThreshold);
            case ControllerMapType.OSX_MogaProB: return new Map_OSX_MogaProB(type, index, triggerThreshold);
            case ControllerMapType.OSX_TattieBogle: return new Map_OSX_TattieBogle(type, index, triggerThreshold);
            case ControllerMapType.ANDROID_nVidiaShield: return new Map_ANDROID_nVidiaShield(type, index, triggerThreshold);
            case ControllerMapType.GSTICK_GamestickController: return new Map_GSTICK_GamestickController(type, index, triggerThreshold);
            case ControllerMapType.GENERIC_OuyaController: return new Map_GENERIC_OuyaController(type, index, triggerThreshold);
            default: return new Map_UnknownController(type, index, triggerThreshold);
        }
    }
}
