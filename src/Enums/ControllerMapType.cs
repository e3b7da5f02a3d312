/*
 * Thirteen controller map identifiers, numbered zero to twelve; UnknownController is zero and so
 * the default value.
 */
using UnityEngine;


public enum ControllerMapType
{
    UnknownController,
    OUYA_OuyaController,
    OUYA_XBox360,
    OUYA_XBox360w,
    OUYA_PS3_DS,
    WIN7_OuyaController,
    WIN78_XBox360,
    OSX_PS3_DS,
    OSX_MogaProB,
    OSX_TattieBogle,
    ANDROID_nVidiaShield,
    GSTICK_GamestickController,
    GENERIC_OuyaController
}
