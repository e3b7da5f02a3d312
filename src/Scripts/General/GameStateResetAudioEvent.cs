/*
 * Reset hook that re-enables the collider so the audio trigger can fire again.
 */
using UnityEngine;

internal class GameStateResetAudioEvent : GameStateResetMiscPattern {
		internal override void reset () {
		collider.enabled = true;
	}
}
