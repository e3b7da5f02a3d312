/*
 * Three deploy platforms; Generic is zero and so the default.
 */
using UnityEngine;


public enum DeployPlatform
{
    Generic,
    iOS,
    MacOSTest
}
