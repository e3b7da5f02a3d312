/*
 * Single-member enum; Scrap is its only value, zero.
 */
using UnityEngine;


public enum Figure
{
    Scrap
}
