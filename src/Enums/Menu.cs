/*
 * Eleven menu screens, from Intro to InitSurvey, one value each.
 */
using UnityEngine;


public enum Menu
{
    Intro,
    Main,
    Level,
    Game,
    Hud,
    Next,
    Shop,
    Options,
    Controls,
    Credits,
    InitSurvey
}
