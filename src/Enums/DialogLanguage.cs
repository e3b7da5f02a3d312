/*
 * None plus six language codes, numbered zero to six.
 */
using UnityEngine;


public enum DialogLanguage
{
    None,
    Eng,
    Ger,
    Esp,
    Fra,
    Rus,
    Ita
}
