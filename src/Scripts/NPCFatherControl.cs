using UnityEngine;
using System.Collections;

/// <summary>
/// This class controls Clarks father. It is straight forward. Its recommended to
/// write a simple decision tree which will do.
/// </summary>
public class NPCFatherControl : NPCNarratablePattern {
	
	public NarrativeTimeline	    fatherNarrationTimeline;
	public Animation				anim;
	public Renderer[] 				energyRings_glow;

	
	// general NPC control
	private NPCMode				  mode = NPCMode.Idle;
	private NPCNarrativeBehaviour narrativeBehaviour = NPCNarrativeBehaviour.None;
	
	private GenericCallback		  narrativeCallback;
	

	// some timings
	public float pauseShort = 2.0f;
	public float pauseLong = 3.0f;
	public float sideTalkTime = 3.0f;
	public float yawnIdleTime = 2.0f;
	
	
	
	/// general resetting function for the NPC
	public void respawn() {
		
		// logic
		mode = NPCMode.Idle;
		narrativeBehaviour = NPCNarrativeBehaviour.None;
		clearCallbacks();
		// Update stays off until a narration event enables it again.
		enabled = false;
		
		// switch off glow on energy rings
		foreach ( Renderer r in energyRings_glow ) {
			r.enabled = false;
		}
		
		// Visuals
		StopAllCoroutines();
		// StopAllCoroutines above cancels pending timePause and energyDelay, so no behaviour
		// completes and no glow lights after the reset.
		anim.Stop();
		anim.Rewind();
		anim.Play( "Initial" );
	}
	
	
	// activates for timeline cutscene
	public void wakeUpFather () {
		
		anim.Play( "FatherAwankens" );
		// The rings light two seconds after the wake animation starts.
		StartCoroutine( energyDelay() );
		
		fatherNarrationTimeline.switchOn();
	}
	
	
	
	// helper function for daemon to switch to a narrated mode
	public override void setNarrated( bool narrated ) {
		// False is ignored; this only ever switches the mode to Narrated.
		if ( narrated ) {
			mode = NPCMode.Narrated;
		}
	}
	
	
	public override void passNarrationEvent( NPCNarrativeBehaviour narrativeBehaviour, GenericCallback callback ) {
		
		// set callback if not in progress
		if ( narrativeCallback == null ) {
			// A pending callback is kept; a new one is taken only after the last one was cleared.
			narrativeCallback = callback;		
		}
		
		mode = NPCMode.Narrated;
		this.narrativeBehaviour = narrativeBehaviour;
		// Enables Update so the behaviour is acted on in the next frame.
		enabled = true;
	}
	
	
	// used to complete a full behaviour, avoids random behaviours being called to next level
	public override void completeNarrativeBehaviour() {
		narrativeBehaviour = NPCNarrativeBehaviour.None;
		if ( narrativeCallback != null ) { 
			narrativeCallback();
		}
	}
	

	// used by narration to clear callbacks during level restore
	public override void clearCallbacks() {
		narrativeCallback = null;
	}
	
	

	/*
	 * part of the AI
	 */
	#region AI Decision Functions
	
	public override void setTalking( bool talking ) {	
		// Passing false only sets StartIdle, which takes effect when Update next runs in Narrated
		// mode.
		if ( talking ) {
			mode = NPCMode.Narrated;
			narrativeBehaviour = NPCNarrativeBehaviour.Talk;	
			anim.CrossFade( "FatherTalk" );	
			// set controler sleeping, as stopping gestures using exit time not possible
			enabled = false;
		}
		else {
			// switch to idle after little pause to avoid weird animations
			narrativeBehaviour = NPCNarrativeBehaviour.StartIdle;
		}		
	}
	
	public override void setIdle() {
		mode = NPCMode.Idle;
		narrativeBehaviour = NPCNarrativeBehaviour.StartIdle;
		anim.CrossFade( "FatherIdle_NoYawn" );
		// set controler sleeping, as stopping gestures using exit time not possible
		enabled = false;
	}
	
	// only one talking gesture
	public override void setGesture( int gestureNumber ) {
		
		// gestureNumber is ignored; every call plays FatherIdle as GestureOne.
		mode = NPCMode.Narrated;
		narrativeBehaviour = NPCNarrativeBehaviour.GestureOne;
		anim.CrossFade( "FatherIdle" );	
		// set controler sleeping, as stopping gestures using exit time not possible
		enabled = false;
	}
	
	
	// decision tree functions				
	public override void deactivate() {					// deactivates for all time
		mode = NPCMode.Off;
		narrativeBehaviour = NPCNarrativeBehaviour.None;
		anim.Stop();
		// set controler sleeping, as stopping gestures using exit time not possible
		enabled = false;

	}
	
	#endregion

	
	
	
	/*
	 * behaviour functions of the NPC, defines the decision tree for this NPC
	 */
	#region Respawn Functions
	
	// function to update the controller in case the game is loaded
	public void Update () {		
		// Every branch disables the component, so each event is acted on once; timed branches
		// finish later through timePause.
		if ( !Common.pauseGame ) {			
			if ( mode == NPCMode.Narrated ) { 
				switch ( narrativeBehaviour ) {
					
					case NPCNarrativeBehaviour.PauseLong:
						pause( pauseLong );
						break;
					
					case NPCNarrativeBehaviour.PauseShort:
						pause( pauseShort );
						break;
					
					case NPCNarrativeBehaviour.Talk:	
						setTalking( true );
						StartCoroutine( timePause(sideTalkTime) );
						break;
					
					case NPCNarrativeBehaviour.GestureOne:
						setGesture( 1 );
						StartCoroutine( timePause(yawnIdleTime) );
						break;
					
					case NPCNarrativeBehaviour.StartIdle:
						setIdle();
						// The callback runs and is then dropped, so it cannot fire again.
						completeNarrativeBehaviour();
						clearCallbacks();
						break;
					
					case NPCNarrativeBehaviour.Deactivate:
						deactivate();
						completeNarrativeBehaviour();
						clearCallbacks();
						break;
				}
			}
		}
	}
	
	
	// function to make pauses longer
	private void pause( float delay ) {
		StartCoroutine( timePause(delay) );			
		anim.CrossFade( "FatherIdle_NoYawn" );
		// set controler sleeping, as stopping gestures using exit time not possible
		enabled = false;
	}
	
	
	// pauses until next act, SHIFT FROM ANIMATION TIME
	private IEnumerator timePause( float delay ) {
		yield return new WaitForSeconds( delay );
		// Completion follows the fixed delay, not the end of the clip.
		completeNarrativeBehaviour();
		clearCallbacks();
	}
	
	
	// activates energy glow with delay
	private IEnumerator energyDelay() {
		yield return new WaitForSeconds( 2.0f );
		// activate glow on energy rings
		foreach ( Renderer glow in energyRings_glow ) {
			glow.enabled = true;
		}
	}
	
	#endregion
}
