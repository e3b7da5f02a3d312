/*
 * Base condition that always fails unless a subclass overrides it.
 */
using UnityEngine;

public class UtilityConditionPattern : MonoBehaviour
{
	public virtual bool checkCondition()
	{
		return false;
	}
}
