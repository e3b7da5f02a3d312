/*
 * Values are set explicitly: Center 0, the default, Right 1, Left 2.
 */
using UnityEngine;


public enum SwiperInput
{
    Center=0,
    Right=1,
    Left=2
}
