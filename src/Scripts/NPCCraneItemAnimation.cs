using UnityEngine;

/// <summary>
/// This script controls the cranes animation, or the animation of the object it is attached to.
/// The crane animates only in iTween so no actual manipulating is possible. Therefore we need
/// additional animations to move a bucket and so on. This is why this script is used attached
/// to the sub animation objects.
/// </summary>
public class NPCCraneItemAnimation : MonoBehaviour {

	Animation anim;
	WrapMode playWrap = WrapMode.Once;
	
	internal void Awake() {
		anim = gameObject.animation;
	}
	
	// sets basic animation for start
	internal void startAnimation( string animationName ) {		
		anim[animationName].speed = 1.0f;
		anim[animationName].wrapMode = playWrap;
		anim.Play( animationName );
	}
	
	// stops the animation
	internal void stopAnimation() {
		anim.Stop();
	}
	
	// plays reset animation
	internal void resetAnimation( string animationName ) {
		// Speed 1000 plays the clip a thousand times faster, so it reaches its end almost at once:
		// a 2 s clip takes about 2 ms.
		anim[animationName].speed = 1000;
		anim[animationName].wrapMode = WrapMode.Once;
		anim.Play( animationName );	
	}
}
