/*
 * Maps one controller layout onto the shared base fields for one player. This layout has no right
 * stick, a d-pad read as buttons, and analog triggers whose -1..1 axes are rescaled to 0..1. The
 * constructor stores the type and threshold and calls MapController, which builds axis names only
 * for axes that exist and key codes for the mapped buttons. All queries then use the inherited
 * GetAxis, GetButton and ScanController.
 */
using UnityEngine;

public class Map_GENERIC_OuyaController : Map_CommonController {
    private bool invertLX;

    private bool invertRX;

    private bool invertRY;

    private bool invertDX;

    private bool invertDY;

    private int button_A;

    /// <summary>
    /// Left-stick axes 1 and 2 become names such as "Joy1 Axis 1", and LY is negated by invertLY.
    /// </summary>
    private int axis_LX = 1;

    private int axis_LY = 2;

    /// <summary>
    /// -1 means no right-stick axis: MapController leaves m_axis_RX and m_axis_RY null, and GetAxis
    /// returns 0 for them.
    /// </summary>
    private int axis_RX = -1;

    private int axis_RY = -1;

    private int axis_LT = 3;

    private int axis_RT = 5;

    /// <summary>
    /// These are never used, because dPadType is Button and MapController builds d-pad axis names
    /// only for Axis or None.
    /// </summary>
    private int axis_DX = -1;

    private int axis_DY = -1;

    private bool invertLY = true;

    /// <summary>
    /// Both triggers are ranged, so GetAxis rescales them through RangeMapTriggerAxis and reports 0
    /// until each one first moves.
    /// </summary>
    private bool rangeLT = true;

    private bool rangeRT = true;

    /// <summary>
    /// For player 0, button_DU 6 gives key code 6 + 330 + 20 = 356. GetButton reads these keys
    /// directly, and GetAxis builds DX and DY from them.
    /// </summary>
    private int button_DU = 6;

    private int button_DD = 7;

    private int button_DL = 11;

    private int button_DR = 10;

    /// <summary>
    /// Key codes are built for both triggers, but triggerType is Axis, so GetButton(LT) and
    /// GetButton(RT) use the thresholded axis path and never read these keys.
    /// </summary>
    private int button_LT = 12;

    private int button_RT = 8;

    private int button_X = 1;

    private int button_Y = 13;

    private int button_B = 2;

    private int button_LB = 3;

    private int button_RB = 14;

    private int button_L3 = 4;

    private int button_R3 = 5;

    /// <summary>
    /// START and SEL are unmapped here, so their base fields keep the default value.
    /// </summary>
    private int button_START = -1;

    private int button_SEL = -1;

    /// <summary>
    /// 9 is below 20, so SYS is treated as a per-player button: 359 for player 0 and 379 for player
    /// 1.
    /// </summary>
    private int button_SYS = 9;

    private DPadType dPadType = DPadType.Button;

    private TriggerType triggerType = TriggerType.Axis;

    public Map_GENERIC_OuyaController(ControllerMapType controllerType, int playerIndex, float triggerThreshold) {
        this.controllerType = controllerType;
        this.triggerThreshold = triggerThreshold;
        MapController(playerIndex);
    }

    protected override void MapController(int playerIndex) {
        int num = playerIndex + 1;
        m_axis_LX = string.Format("Joy{0} Axis {1}", num, axis_LX);
        m_axis_LY = string.Format("Joy{0} Axis {1}", num, axis_LY);
        // This guard is what keeps the right-stick names null. Without it, -1 would produce the
        // name "Joy1 Axis -1".
        if (axis_RX >= 0) {
            m_axis_RX = string.Format("Joy{0} Axis {1}", num, axis_RX);
        }
        if (axis_RY >= 0) {
            m_axis_RY = string.Format("Joy{0} Axis {1}", num, axis_RY);
        }
        // This is skipped for a Button d-pad, so m_axis_DX and m_axis_DY stay null and GetAxis
        // reads the d-pad keys instead.
        if (dPadType == DPadType.Axis || dPadType == DPadType.None) {
            m_axis_DX = string.Format("Joy{0} Axis {1}", num, axis_DX);
            m_axis_DY = string.Format("Joy{0} Axis {1}", num, axis_DY);
        }
        if (triggerType == TriggerType.Axis || triggerType == TriggerType.None) {
            m_axis_LT = string.Format("Joy{0} Axis {1}", num, axis_LT);
            m_axis_RT = string.Format("Joy{0} Axis {1}", num, axis_RT);
        }
        m_invertLX = invertLX;
        m_invertLY = invertLY;
        m_invertRX = invertRX;
        m_invertRY = invertRY;
        m_invertDX = invertDX;
        m_invertDY = invertDY;
        m_rangeLT = rangeLT;
        m_rangeRT = rangeRT;
        m_dPadType = dPadType;
        m_triggerType = triggerType;
        if (button_LT >= 0) {
            // For player 0, button_LT 12 gives 12 + 330 + 20 = 362. Each later player adds 20.
            m_button_LT = (KeyCode)(button_LT + 330 + num * 20);
        }
        if (button_RT >= 0) {
            m_button_RT = (KeyCode)(button_RT + 330 + num * 20);
        }
        if (button_LB >= 0) {
            m_button_LB = (KeyCode)(button_LB + 330 + num * 20);
        }
        if (button_RB >= 0) {
            m_button_RB = (KeyCode)(button_RB + 330 + num * 20);
        }
        if (button_L3 >= 0) {
            m_button_L3 = (KeyCode)(button_L3 + 330 + num * 20);
        }
        if (button_R3 >= 0) {
            m_button_R3 = (KeyCode)(button_R3 + 330 + num * 20);
        }
        if (button_A >= 0) {
            m_button_A = (KeyCode)(button_A + 330 + num * 20);
        }
        if (button_B >= 0) {
            m_button_B = (KeyCode)(button_B + 330 + num * 20);
        }
        if (button_X >= 0) {
            m_button_X = (KeyCode)(button_X + 330 + num * 20);
        }
        if (button_Y >= 0) {
            m_button_Y = (KeyCode)(button_Y + 330 + num * 20);
        }
        if (button_DU >= 0) {
            m_button_DU = (KeyCode)(button_DU + 330 + num * 20);
        }
        if (button_DD >= 0) {
            m_button_DD = (KeyCode)(button_DD + 330 + num * 20);
        }
        if (button_DR >= 0) {
            m_button_DR = (KeyCode)(button_DR + 330 + num * 20);
        }
        if (button_DL >= 0) {
            m_button_DL = (KeyCode)(button_DL + 330 + num * 20);
        }
        // START and SEL are -1 and fail both tests. SYS takes the first branch.
        if (button_START < 20 && button_START >= 0) {
            m_button_START = (KeyCode)(button_START + 330 + num * 20);
        } else if (button_START >= 0) {
            m_button_START = (KeyCode)button_START;
        }
        if (button_SEL < 20 && button_SEL >= 0) {
            m_button_SEL = (KeyCode)(button_SEL + 330 + num * 20);
        } else if (button_SEL >= 0) {
            m_button_SEL = (KeyCode)button_SEL;
        }
        if (button_SYS < 20 && button_SYS >= 0) {
            m_button_SYS = (KeyCode)(button_SYS + 330 + num * 20);
        } else if (button_SYS >= 0) {
            m_button_SYS = (KeyCode)button_SYS;
        }
    }
}
