/*
 * Holds one player's resolved controller mapping and answers axis and button queries through
 * Unity's Input class. Subclasses fill the protected m_ fields in MapController. After that,
 * GetAxis reads named joystick axes, negated when inverted and rescaled when ranged, and GetButton
 * reads key codes. For a d-pad or triggers reported as axes, GetButton turns the axis values into
 * button states instead. Axes have no built-in down or up frames, so ScanController compares each
 * such pressed state with the state stored on the previous call and raises flags that last one
 * call. GetCachedButtonEvent returns those flags, and ResetControllerCache clears them.
 */
using UnityEngine;

public abstract class Map_CommonController {
    protected ControllerMapType controllerType;

    /// <summary>
    /// These are axis names for Input.GetAxisRaw. A name stays null when the subclass does not
    /// build it, and GetAxis guards only RX and RY against null, so LX and LY must always be set.
    /// </summary>
    protected string m_axis_LX;

    protected string m_axis_LY;

    protected string m_axis_RX;

    protected string m_axis_RY;

    protected string m_axis_DX;

    protected string m_axis_DY;

    protected string m_axis_LT;

    protected string m_axis_RT;

    /// <summary>
    /// When an invert flag is true, GetAxis returns the negated raw value, so a raw 0.7 becomes
    /// -0.7.
    /// </summary>
    protected bool m_invertLX;

    protected bool m_invertLY;

    protected bool m_invertRX;

    protected bool m_invertRY;

    protected bool m_invertDX;

    protected bool m_invertDY;

    /// <summary>
    /// When a range flag is true, the trigger axis goes through RangeMapTriggerAxis, which maps
    /// -1..1 to 0..1, instead of being returned raw.
    /// </summary>
    protected bool m_rangeLT;

    protected bool m_rangeRT;

    /// <summary>
    /// These key codes are read with Input.GetKey, GetKeyDown or GetKeyUp. A code the subclass does
    /// not set keeps the enum's default value.
    /// </summary>
    protected KeyCode m_button_DU;

    protected KeyCode m_button_DR;

    protected KeyCode m_button_DD;

    protected KeyCode m_button_DL;

    protected KeyCode m_button_LT;

    protected KeyCode m_button_RT;

    protected KeyCode m_button_LB;

    protected KeyCode m_button_RB;

    protected KeyCode m_button_L3;

    protected KeyCode m_button_R3;

    protected KeyCode m_button_A;

    protected KeyCode m_button_B;

    protected KeyCode m_button_X;

    protected KeyCode m_button_Y;

    protected KeyCode m_button_START;

    protected KeyCode m_button_SEL;

    protected KeyCode m_button_SYS;

    /// <summary>
    /// Axis makes d-pad button queries use the cached events, and Button makes them read
    /// m_button_D* keys. None reads keys in GetButton but reads axes in GetAxis.
    /// </summary>
    protected DPadType m_dPadType;

    protected TriggerType m_triggerType;

    /// <summary>
    /// In the axis path, a trigger counts as pressed only when GetAxis returns a value strictly
    /// greater than this threshold.
    /// </summary>
    protected float triggerThreshold;

    /// <summary>
    /// Edge flags are set by ScanController and cleared at the start of its next call, so each one
    /// is true for exactly one scan.
    /// </summary>
    protected bool upEventLT;

    protected bool upEventRT;

    protected bool downEventLT;

    protected bool downEventRT;

    /// <summary>
    /// Each of these holds the pressed state seen on the previous ScanController call, and the edge
    /// flags are derived from it.
    /// </summary>
    protected bool downStateLT;

    protected bool downStateRT;

    /// <summary>
    /// These stay false until the trigger axis first reports a non-zero value. Nothing in the class
    /// sets them back to false, not even ResetControllerCache.
    /// </summary>
    protected bool initLT;

    protected bool initRT;

    protected bool upEventDU;

    protected bool upEventDD;

    protected bool upEventDR;

    protected bool upEventDL;

    protected bool downEventDU;

    protected bool downEventDD;

    protected bool downEventDR;

    protected bool downEventDL;

    protected bool downStateDU;

    protected bool downStateDD;

    protected bool downStateDR;

    protected bool downStateDL;

    /// <summary>
    /// Subclasses implement this to fill every m_ field for the given 0-based player. They call it
    /// from their constructors, so the fields are ready before any query.
    /// </summary>
    protected abstract void MapController(int playerIndex);

    /// <summary>
    /// This must run before DownFrame or UpFrame queries that go through GetCachedButtonEvent,
    /// because those return only the flags computed here.
    /// </summary>
    public void ScanController() {
        // The previous call's events are dropped first, so a press that is held produces a down
        // event only on the scan where it starts.
        downEventLT = false;
        upEventLT = false;
        downEventRT = false;
        upEventRT = false;
        downEventDU = false;
        upEventDU = false;
        downEventDD = false;
        upEventDD = false;
        downEventDR = false;
        upEventDR = false;
        downEventDL = false;
        upEventDL = false;
        var flag = false;
        // For example, on one scan LT is pressed while downStateLT is false, which sets
        // downStateLT and downEventLT. On the next scan, still pressed, no event is raised. On a
        // later scan with LT released, upEventLT is set and downStateLT is cleared.
        flag = GetButton(ControllerButton.LT, ButtonAction.Pressed);
        if (flag) {
            if (!downStateLT) {
                downStateLT = true;
                downEventLT = true;
            }
        } else if (downStateLT) {
            downStateLT = false;
            upEventLT = true;
        }
        flag = GetButton(ControllerButton.RT, ButtonAction.Pressed);
        if (flag) {
            if (!downStateRT) {
                downStateRT = true;
                downEventRT = true;
            }
        } else if (downStateRT) {
            downStateRT = false;
            upEventRT = true;
        }
        // The pressed state comes from GetButton, so for a Button-type d-pad it reads the key. In
        // that case GetButton answers DownFrame and UpFrame from the key directly, and these flags
        // are not read.
        flag = GetButton(ControllerButton.DU, ButtonAction.Pressed);
        if (flag) {
            if (!downStateDU) {
                downStateDU = true;
                downEventDU = true;
            }
        } else if (downStateDU) {
            downStateDU = false;
            upEventDU = true;
        }
        flag = GetButton(ControllerButton.DD, ButtonAction.Pressed);
        if (flag) {
            if (!downStateDD) {
                downStateDD = true;
                downEventDD = true;
            }
        } else if (downStateDD) {
            downStateDD = false;
            upEventDD = true;
        }
        flag = GetButton(ControllerButton.DR, ButtonAction.Pressed);
        if (flag) {
            if (!downStateDR) {
                downStateDR = true;
                downEventDR = true;
            }
        } else if (downStateDR) {
            downStateDR = false;
            upEventDR = true;
        }
        flag = GetButton(ControllerButton.DL, ButtonAction.Pressed);
        if (flag) {
            if (!downStateDL) {
                downStateDL = true;
                downEventDL = true;
            }
        } else if (downStateDL) {
            downStateDL = false;
            upEventDL = true;
        }
    }

    /// <summary>
    /// This clears all edge and pressed states, so a button held through the reset reports a fresh
    /// down event on the next ScanController call. initLT and initRT are left as they are.
    /// </summary>
    public void ResetControllerCache() {
        downEventLT = false;
        upEventLT = false;
        downStateLT = false;
        downEventRT = false;
        upEventRT = false;
        downStateRT = false;
        upEventDU = false;
        downEventDU = false;
        downStateDU = false;
        upEventDD = false;
        downEventDD = false;
        downStateDD = false;
        upEventDR = false;
        downEventDR = false;
        downStateDR = false;
        upEventDL = false;
        downEventDL = false;
        downStateDL = false;
    }

    public ControllerMapType GetControllerType() {
        return controllerType;
    }

    public bool CompareControllerType(ControllerMapType mapType) {
        if (mapType == controllerType) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The result is 0 for any axis not handled below, for a null RX or RY name, and for d-pad or
    /// trigger types outside the cases checked.
    /// </summary>
    public float GetAxis(ControllerAxis axis) {
        var result = 0f;
        switch (axis) {
            default:
                return result;
            case ControllerAxis.LX:
                if (!m_invertLX) {
                    // GetAxisRaw returns the value without Unity's input smoothing.
                    result = Input.GetAxisRaw(m_axis_LX);
                } else {
                    result = -Input.GetAxisRaw(m_axis_LX);
                }
                break;
            case ControllerAxis.LY:
                if (!m_invertLY) {
                    result = Input.GetAxisRaw(m_axis_LY);
                } else {
                    result = -Input.GetAxisRaw(m_axis_LY);
                }
                break;
            case ControllerAxis.RX:
                // A null name means the layout has no right stick, so 0 is returned instead of
                // reading an axis.
                if (m_axis_RX == null) {
                    break;
                }
                if (!m_invertRX) {
                    result = Input.GetAxisRaw(m_axis_RX);
                } else {
                    result = -Input.GetAxisRaw(m_axis_RX);
                }
                break;
            case ControllerAxis.RY:
                if (m_axis_RY == null) {
                    break;
                }
                if (!m_invertRY) {
                    result = Input.GetAxisRaw(m_axis_RY);
                } else {
                    result = -Input.GetAxisRaw(m_axis_RY);
                }
                break;
            case ControllerAxis.DX:
                // None takes the axis path here, even though GetButton treats a None d-pad as
                // buttons.
                if (m_dPadType == DPadType.Axis || m_dPadType == DPadType.None) {
                    if (!m_invertDX) {
                        result = Input.GetAxisRaw(m_axis_DX);
                    } else {
                        result = -Input.GetAxisRaw(m_axis_DX);
                    }
                } else if (m_dPadType == DPadType.Button) {
                    // When both DR and DL are held, DR is tested first and 1 is returned. Only the
                    // held key gives -1, and neither gives 0.
                    if (GetButton(ControllerButton.DR, ButtonAction.Pressed)) {
                        result = 1f;
                    } else if (GetButton(ControllerButton.DL, ButtonAction.Pressed)) {
                        result = -1f;
                    }
                }
                break;
            case ControllerAxis.DY:
                if (m_dPadType == DPadType.Axis || m_dPadType == DPadType.None) {
                    if (!m_invertDY) {
                        result = Input.GetAxisRaw(m_axis_DY);
                    } else {
                        result = -Input.GetAxisRaw(m_axis_DY);
                    }
                } else if (m_dPadType == DPadType.Button) {
                    if (GetButton(ControllerButton.DU, ButtonAction.Pressed)) {
                        result = 1f;
                    } else if (GetButton(ControllerButton.DD, ButtonAction.Pressed)) {
                        result = -1f;
                    }
                }
                break;
            case ControllerAxis.LT:
                if (m_triggerType == TriggerType.Axis || m_triggerType == TriggerType.None) {
                    if (!m_rangeLT) {
                        result = Input.GetAxisRaw(m_axis_LT);
                    } else {
                        // For example, with ranging on, a raw reading of -1 gives 0, 0 gives 0.5
                        // and 0.6 gives 0.8.
                        result = RangeMapTriggerAxis(Input.GetAxisRaw(m_axis_LT), ControllerAxis.LT);
                    }
                } else if (m_triggerType == TriggerType.Button && GetButton(ControllerButton.LT, ButtonAction.Pressed)) {
                    result = 1f;
                }
                break;
            case ControllerAxis.RT:
                if (m_triggerType == TriggerType.Axis || m_triggerType == TriggerType.None) {
                    if (!m_rangeRT) {
                        result = Input.GetAxisRaw(m_axis_RT);
                    } else {
                        result = RangeMapTriggerAxis(Input.GetAxisRaw(m_axis_RT), ControllerAxis.RT);
                    }
                } else if (m_triggerType == TriggerType.Button && GetButton(ControllerButton.RT, ButtonAction.Pressed)) {
                    result = 1f;
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// Ordinary buttons go straight to their key codes. D-pad and trigger buttons are routed by the
    /// layout's type, and any combination not listed returns false.
    /// </summary>
    public bool GetButton(ControllerButton button, ButtonAction buttonAction) {
        switch (button) {
            case ControllerButton.LB:
                return GetButton(m_button_LB, buttonAction);
            case ControllerButton.RB:
                return GetButton(m_button_RB, buttonAction);
            case ControllerButton.A:
                return GetButton(m_button_A, buttonAction);
            case ControllerButton.B:
                return GetButton(m_button_B, buttonAction);
            case ControllerButton.X:
                return GetButton(m_button_X, buttonAction);
            case ControllerButton.Y:
                return GetButton(m_button_Y, buttonAction);
            case ControllerButton.L3:
                return GetButton(m_button_L3, buttonAction);
            case ControllerButton.R3:
                return GetButton(m_button_R3, buttonAction);
            case ControllerButton.START:
                return GetButton(m_button_START, buttonAction);
            case ControllerButton.SELECT:
                return GetButton(m_button_SEL, buttonAction);
            case ControllerButton.SYSTEM:
                return GetButton(m_button_SYS, buttonAction);
            case ControllerButton.DU:
                // With an axis d-pad, DownFrame and UpFrame come from ScanController's flags,
                // while Pressed reads the sign of the axis.
                if (m_dPadType == DPadType.Axis) {
                    return GetCachedButtonEvent(ControllerButton.DU, buttonAction);
                }
                if (m_dPadType == DPadType.Button || m_dPadType == DPadType.None) {
                    return GetButton(m_button_DU, buttonAction);
                }
                break;
            case ControllerButton.DD:
                if (m_dPadType == DPadType.Axis) {
                    return GetCachedButtonEvent(ControllerButton.DD, buttonAction);
                }
                if (m_dPadType == DPadType.Button || m_dPadType == DPadType.None) {
                    return GetButton(m_button_DD, buttonAction);
                }
                break;
            case ControllerButton.DL:
                if (m_dPadType == DPadType.Axis) {
                    return GetCachedButtonEvent(ControllerButton.DL, buttonAction);
                }
                if (m_dPadType == DPadType.Button || m_dPadType == DPadType.None) {
                    return GetButton(m_button_DL, buttonAction);
                }
                break;
            case ControllerButton.DR:
                if (m_dPadType == DPadType.Axis) {
                    return GetCachedButtonEvent(ControllerButton.DR, buttonAction);
                }
                if (m_dPadType == DPadType.Button || m_dPadType == DPadType.None) {
                    return GetButton(m_button_DR, buttonAction);
                }
                break;
            case ControllerButton.LT:
                // Triggers treat None the same as Axis, so both use the cached events and the
                // threshold test.
                if (m_triggerType == TriggerType.Axis || m_triggerType == TriggerType.None) {
                    return GetCachedButtonEvent(ControllerButton.LT, buttonAction);
                }
                if (m_triggerType == TriggerType.Button) {
                    return GetButton(m_button_LT, buttonAction);
                }
                break;
            case ControllerButton.RT:
                if (m_triggerType == TriggerType.Axis || m_triggerType == TriggerType.None) {
                    return GetCachedButtonEvent(ControllerButton.RT, buttonAction);
                }
                if (m_triggerType == TriggerType.Button) {
                    return GetButton(m_button_RT, buttonAction);
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// This is a thin wrapper over Unity's per-frame key state. An unrecognised action falls back
    /// to the held state.
    /// </summary>
    protected bool GetButton(KeyCode buttonCode, ButtonAction action) {
        switch (action) {
            case ButtonAction.Pressed:
                return Input.GetKey(buttonCode);
            case ButtonAction.DownFrame:
                return Input.GetKeyDown(buttonCode);
            case ButtonAction.UpFrame:
                return Input.GetKeyUp(buttonCode);
            default:
                return Input.GetKey(buttonCode);
        }
    }

    /// <summary>
    /// Only the d-pad and trigger buttons have cached events, and any other button returns false.
    /// Pressed, and any action other than DownFrame or UpFrame, is computed live from GetAxis
    /// rather than from stored state.
    /// </summary>
    protected bool GetCachedButtonEvent(ControllerButton button, ButtonAction buttonAction) {
        switch (button) {
            case ControllerButton.DU:
                switch (buttonAction) {
                    case ButtonAction.DownFrame:
                        return downEventDU;
                    case ButtonAction.UpFrame:
                        return upEventDU;
                    default:
                        // Positive DY counts as up, so the invert flags must already make up read
                        // positive. A raw DY of 0 counts as neither up nor down.
                        return GetAxis(ControllerAxis.DY) > 0f;
                }
            case ControllerButton.DD:
                switch (buttonAction) {
                    case ButtonAction.DownFrame:
                        return downEventDD;
                    case ButtonAction.UpFrame:
                        return upEventDD;
                    default:
                        return GetAxis(ControllerAxis.DY) < 0f;
                }
            case ControllerButton.DL:
                switch (buttonAction) {
                    case ButtonAction.DownFrame:
                        return downEventDL;
                    case ButtonAction.UpFrame:
                        return upEventDL;
                    default:
                        return GetAxis(ControllerAxis.DX) < 0f;
                }
            case ControllerButton.DR:
                switch (buttonAction) {
                    case ButtonAction.DownFrame:
                        return downEventDR;
                    case ButtonAction.UpFrame:
                        return upEventDR;
                    default:
                        return GetAxis(ControllerAxis.DX) > 0f;
                }
            case ControllerButton.LT:
                switch (buttonAction) {
                    case ButtonAction.DownFrame:
                        return downEventLT;
                    case ButtonAction.UpFrame:
                        return upEventLT;
                    default:
                        // For example, with a threshold of 0.5, a ranged trigger that reads 0.5 is
                        // not pressed but one that reads 0.8 is.
                        return GetAxis(ControllerAxis.LT) > triggerThreshold;
                }
            case ControllerButton.RT:
                switch (buttonAction) {
                    case ButtonAction.DownFrame:
                        return downEventRT;
                    case ButtonAction.UpFrame:
                        return upEventRT;
                    default:
                        return GetAxis(ControllerAxis.RT) > triggerThreshold;
                }
            default:
                return false;
        }
    }

    /// <summary>
    /// This maps a trigger whose raw range is -1..1 onto 0..1 with (v + 1) / 2.
    /// </summary>
    protected float RangeMapTriggerAxis(float axisValue, ControllerAxis triggerAxis) {
        switch (triggerAxis) {
            case ControllerAxis.LT:
                // Until the first non-zero reading, 0 is returned, because mapping a raw 0 would
                // give 0.5 and report a half-pulled trigger at rest. Once a non-zero value has
                // been seen, every reading, including 0, is mapped.
                if (!initLT && axisValue != 0f) {
                    initLT = true;
                }
                if (initLT) {
                    return (axisValue + 1f) / 2f;
                }
                return 0f;
            case ControllerAxis.RT:
                if (!initRT && axisValue != 0f) {
                    initRT = true;
                }
                if (initRT) {
                    return (axisValue + 1f) / 2f;
                }
                return 0f;
            default:
                return 0f;
        }
    }
}
