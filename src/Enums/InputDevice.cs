/*
 * Touchscreen and Touch alias TouchScreen, so all three equal two.
 */
using UnityEngine;


public enum InputDevice
{
    MouseKey,
    Controller,
    TouchScreen,
    Touchscreen = TouchScreen,
    Touch = TouchScreen
}
