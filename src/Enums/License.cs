/*
 * Seven license levels: Trial, TrialExtended, Demo, Full and three add-ons.
 */
using UnityEngine;


public enum License
{
    Trial,
    TrialExtended,
    Demo,
    Full,
    AddOn1,
    AddOn2,
    AddOn3
}
