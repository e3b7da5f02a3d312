/*
 * Declares IControlable, an interface with no members to implement.
 */
using UnityEngine;

public interface IControlable
{
}
