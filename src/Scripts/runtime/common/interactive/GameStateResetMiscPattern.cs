/*
 * Base component offering empty Awake and reset hooks for subclasses.
 */
using UnityEngine;

internal class GameStateResetMiscPattern : MonoBehaviour {
	
	internal virtual void Awake() {
	}
	
	internal virtual void reset() {
	}
}
