/*
 * An empty marker interface: implementing it adds no members to a type.
 */
using UnityEngine;

public interface IEnemyComponent
{
}
