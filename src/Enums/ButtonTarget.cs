/*
 * Seven button targets, Play through Controls, numbered zero to six.
 */
using UnityEngine;


public enum ButtonTarget
{
    Play,
    Main,
    Replay,
    Next,
    Levels,
    Shop,
    Controls
}
