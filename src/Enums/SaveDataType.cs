/*
 * Two values: XML is 0, the default, and ManualBinary is 1.
 */
using UnityEngine;

public enum SaveDataType
{
    XML,
    ManualBinary
}
