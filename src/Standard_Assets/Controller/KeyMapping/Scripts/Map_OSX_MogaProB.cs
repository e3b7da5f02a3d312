/*
 * Builds the input names and Unity key codes that one player's controller of this layout uses, and
 * writes them into the mapping fields inherited from Map_CommonController. The constructor stores
 * the controller type and trigger threshold, then calls MapController. MapController turns the
 * private axis numbers into axis name strings and the button numbers into KeyCode values offset by
 * player. Axis names for the D-pad and triggers are built only when their type is Axis or Unknown.
 * Here the D-pad is an axis pair and the triggers are buttons, but both trigger buttons are -1, so
 * this method assigns no trigger input at all.
 */
using UnityEngine;

public class Map_OSX_MogaProB : Map_CommonController
{
    // Axis
    private int axis_LX		  = 1;  // LX
    /// <summary>
    /// Axis numbers become names such as "Joy1 Axis 2"; a -1 marks an axis this layout does not
    /// use.
    /// </summary>
    private int axis_LY		  = 2;  // LY
    private int axis_RX		  = 3;  // X
    private int axis_RY   = 4;  // Y
    private int axis_DX		  = 5;  // DX
    private int axis_DY		  = 6;  // DY

    // Button
    private int button_A    = 0;  // A
    /// <summary>
    /// Button numbers are per-joystick indexes; -1 means unmapped, and MapController leaves the
    /// matching KeyCode field unassigned.
    /// </summary>
    private int button_B    = 1;  // B
    private int button_X    = 2;  // X
    private int button_Y    = 3;  // Y
    private int button_LB   = 4;	// LB
    private int button_RB   = 5;	// RB
    private int button_LT   = -1;	// LT
    private int button_RT   = -1;	// RT
    private int button_L3	 = 8;	// L3
    private int button_R3 	= 9;	// R3
    private int button_DU		= -1;	// DU
    private int button_DD		= -1;	// DD
    private int button_DL  = -1;	// DL
    private int button_DR		= -1;	// DR
    private int button_START = 7;	// START
    private int button_SEL 	= 6;	// SEL
    private int button_SYS 	= -1; //SYS

    // ControllerSetting
    private bool invertLX		= false;  // LX
    /// <summary>
    /// Each flag is copied unchanged into the base class's invert field.
    /// </summary>
    private bool invertLY	  = true;  // LY
    private bool invertRX		= false;
    private bool invertRY   = true;  // Y
    private bool invertDX		= false;  // DX
    private bool invertDY		= true;  // DY

    /// <summary>
    /// Axis makes MapController build the DX/DY names from axis_DX and axis_DY.
    /// </summary>
    private DPadType dPadType = DPadType.Axis;

    //Trigger
    private TriggerType triggerType = TriggerType.Button;
    /// <summary>
    /// These are unused while triggerType is Button, because trigger axis names are built only for
    /// Axis or Unknown.
    /// </summary>
    private int axis_LT		  = -1;
    private int axis_RT     = -1;
    private bool rangeLT    = false;
    private bool rangeRT    = false;

    /// <summary>
    /// Both settings are stored before MapController runs. The private tables it reads are already
    /// filled, because field initializers run before a constructor body.
    /// </summary>
    public Map_OSX_MogaProB(ControllerMapType controllerType, int playerIndex, float triggerThreshold)
    {
        this.controllerType = controllerType;
        this.triggerThreshold = triggerThreshold;
        MapController(playerIndex);
    }

    /// <summary>
    /// Fills the base mapping fields for one player. playerIndex is zero-based, and pNum is the
    /// joystick number used in both axis names and key codes, so index 0 gives "Joy1 Axis 1" for
    /// LX.
    /// </summary>
    protected override void MapController(int playerIndex)
    {
        int pNum = playerIndex + 1;

        // basic
        m_axis_LX = string.Format("Joy{0} Axis {1}", pNum, axis_LX);
        m_axis_LY = string.Format("Joy{0} Axis {1}", pNum, axis_LY);
        m_axis_RX = string.Format("Joy{0} Axis {1}", pNum, axis_RX);
        m_axis_RY = string.Format("Joy{0} Axis {1}", pNum, axis_RY);
        // For a Button D-pad this block is skipped, which leaves m_axis_DX and m_axis_DY
        // unassigned.
        if( dPadType == DPadType.Axis || dPadType == DPadType.Unknown)
        {
            m_axis_DX = string.Format("Joy{0} Axis {1}", pNum, axis_DX);
            m_axis_DY = string.Format("Joy{0} Axis {1}", pNum, axis_DY);
        }

        // With triggerType Button this is skipped, so the -1 trigger axes are never formatted into
        // names.
        if(triggerType == TriggerType.Axis || triggerType ==  TriggerType.Unknown)
        { 
            m_axis_LT = string.Format("Joy{0} Axis {1}", pNum, axis_LT);
            m_axis_RT = string.Format("Joy{0} Axis {1}", pNum, axis_RT);
        }
        m_invertLX 		= invertLX;
        m_invertLY 		= invertLY;
        m_invertRX 		= invertRX;
        m_invertRY 		= invertRY;
        m_invertDX 		= invertDX;
        m_invertDY 		= invertDY;
        m_rangeLT		= rangeLT;
        m_rangeRT		= rangeRT;
        m_dPadType		= dPadType;
        m_triggerType	= triggerType;

        // button
        if(button_LT>=0)
        {
            // Never reached here, since button_LT is -1; trigger buttons use the same offset
            // formula as the others.
            m_button_LT = (KeyCode)(button_LT + 0x14A + pNum * 0x14);
        }
        if(button_RT>=0)
        {
            m_button_RT = (KeyCode)(button_RT + 0x14A + pNum * 0x14);
        }
        if(button_LB>=0)
        {
            // 0x14A is 330 and 0x14 is 20, and Unity numbers joystick N's buttons from 330 + 20N.
            // For player index 0 and LB = 4: 4 + 330 + 20 = 354, which is Joystick1Button4.
            m_button_LB = (KeyCode)(button_LB + 0x14A + pNum * 0x14);
        }
        if(button_RB>=0)
        {
            m_button_RB = (KeyCode)(button_RB + 0x14A + pNum * 0x14);
        }
        if(button_L3>=0)
        {
            m_button_L3 = (KeyCode)(button_L3 + 0x14A + pNum * 0x14);
        }
        if(button_R3>=0)
        {
            m_button_R3 = (KeyCode)(button_R3 + 0x14A + pNum * 0x14);
        }
        if(button_A>=0)
        {
            m_button_A = (KeyCode)(button_A + 0x14A + pNum * 0x14);
        }
        if(button_B>=0)
        {
            m_button_B = (KeyCode)(button_B + 0x14A + pNum * 0x14);
        }
        if(button_X>=0)
        {
            m_button_X = (KeyCode)(button_X + 0x14A + pNum * 0x14);
        }
        if(button_Y>=0)
        {
            m_button_Y = (KeyCode)(button_Y + 0x14A + pNum * 0x14);
        }
        if(button_DU>=0)
        {
            m_button_DU = (KeyCode)(button_DU + 0x14A + pNum * 0x14);
        }
        if(button_DD>=0)
        {
            m_button_DD = (KeyCode)(button_DD + 0x14A + pNum * 0x14);
        }
        if(button_DR>=0)
        {
            m_button_DR = (KeyCode)(button_DR + 0x14A + pNum * 0x14);
        }
        if(button_DL>=0)
        {
            m_button_DL = (KeyCode)(button_DL + 0x14A + pNum * 0x14);
        }
        // Only START, SEL and SYS accept values of 20 or more, which are cast straight to a
        // KeyCode with no player offset. START = 7 gives 7 + 350 = 357 for index 0.
        if(button_START<20 && button_START>=0)
        {
            m_button_START = (KeyCode)(button_START + 0x14A + pNum * 0x14);
        }
        else if(button_START>=0)
        {
            m_button_START = (KeyCode)(button_START);
        }
        // SEL = 6 takes the offset branch, giving 356 for index 0 and 376 for index 1.
        if(button_SEL<20 && button_SEL>=0)
        {
            m_button_SEL = (KeyCode)(button_SEL + 0x14A + pNum * 0x14);
        }
        else if(button_SEL>=0)
        {
            m_button_SEL = (KeyCode)(button_SEL);
        }
        // SYS is -1, so neither branch runs and m_button_SYS stays unassigned.
        if(button_SYS<20 && button_SYS>=0)
        {
            m_button_SYS = (KeyCode)(button_SYS + 0x14A + pNum * 0x14);
        }
        else if(button_SYS>=0)
        {
            m_button_SYS = (KeyCode)(button_SYS);
        }
    }
}
