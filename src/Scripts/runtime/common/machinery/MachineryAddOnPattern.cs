/*
 * Base add-on whose reactOnState hook ignores the state until overridden.
 */
using UnityEngine;

internal class MachineryAddOnPattern : MonoBehaviour {

	internal virtual void reactOnState(int state){
	}
}
