using UnityEngine;
using System.Collections;




// Core piece of the Narrative System.
//
// Extend from this class to create your desired narrative events. 
public class NarrativeEvent : MonoBehaviour {




	// Each NarrativeEvent has an optional link to a NarrativeCamera unit, that controls the camera,
	// if the event requires it. Check out the available narrative events in the standard library to see it in action.

	public bool focusCameraOnEvent = false;




	// A NarrativeThread is constituted by a collection of NarrativeEvents.
	// One can block a thread and a continuation of it, by setting the blocked bool to true.
	// If the block is set at the end of a thread, this prevents the NarrativeEngine from
	// continuing to poll for new narrative events to run.
	//
	// An event can also be individually blocked, to finish before the rest of the thread continues.
	// This is being done through the NarrativeEventTimed class, which extends NarrativeEvent. If an event
	// has the threadBlocked bool set, the event will pause the following events until it is satisfied.
	// This is, however, not the case for a collection of threadBlocking-events - they all end at the same time.
	// To have a collection of events that end one after another, you have to make that the third event has a
	// threadBlockEvent set, that points to the next event in sequence, but sets its own blocked field false.
	// The blocked field of that next event has to be set true however. (phew...)

	public bool threadBlocked = false;
	public NarrativeEvent[] threadBlockedEvents;
	
	
	
	
	
	
	
	
	
	
	
	// INTERNAL VARIABLES //
	
	// Event operation references //
	
	internal bool jumpEvent = false;



	// Event operation triggers //
	protected GenericCallback timelineCallback;
	private NarrativeCamera narrativeCam;
	
	
	
	
	
	
	
	
	// INTERNAL METHODS //
	
	// MONOBEHAVIOUR METHODS //
	
	internal virtual void Awake() {
		// Check references. 
		
		this.enabled = false;

		
		// The camera unit is looked up only when focusing is requested. Without a NarrativeCamera
		// component, focusing is switched off, so later calls never reach a null narrativeCam.
		if (focusCameraOnEvent) {
			narrativeCam = GetComponent<NarrativeCamera>();
		}
		
		if (narrativeCam == null) {
			focusCameraOnEvent = false;
		}
	}
	
	
	
	
	
	// Narrative event control methods //
	
	internal void setCallbackAndStart(GenericCallback callback) {
		timelineCallback = callback;
		
		
		// A jumped event skips startEvent and finalizes straight away, so executeEvent never runs
		// for it.
		if (!jumpEvent)
			startEvent();
		else
			finalizeEvent();
	}
	
	
	
	
	
	
	
	
	protected virtual void startEvent() {
		
		if(threadBlocked) {
			StartCoroutine(delayStart());
		
		} else {
			
			if (focusCameraOnEvent) {
				
				narrativeCam.focusCamera(new GenericCallback(executeEvent));
				
			} else {
				
				executeEvent();
			}
		}
	}
	
	
	/// <summary>
	/// Polls once per frame until another event's finalizeEvent clears threadBlocked. It then
	/// re-enters startEvent, which now takes the unblocked path.
	/// </summary>
	private IEnumerator delayStart() {
		while(threadBlocked)
			yield return null;
		
		startEvent();
	}
	
	
	
	
	
	public virtual void executeEvent() {
		Debug.Log("There is a meaningless narrative event!");
	}
	
	
	
	
	internal virtual void finalizeEvent() {
		if (timelineCallback != null) {
			// The event is only disabled when it was started with a callback.
			this.enabled = false;
		}
		
		
		if (focusCameraOnEvent) {
			narrativeCam.restallCamera(timelineCallback);
			
			
		} else if(timelineCallback != null) {
			timelineCallback();
			
		}
		
		
		// Waiting events are released after the timeline callback has been handed on, and even
		// when no callback was set.
		foreach (NarrativeEvent narrativeEvent in threadBlockedEvents) {
			narrativeEvent.unblockNarrativeThread();
		}
	}
	
	
	
	
	
	
	
	
	internal virtual void interruptResetEvent() {
		if (focusCameraOnEvent) {
			narrativeCam.interruptCameraMove();
		}
		
		// Clearing the callback keeps a later finalizeEvent from advancing the timeline after an
		// interrupt.
		timelineCallback = null;
	}
	
	
	
	
	internal void unblockNarrativeThread() {
		threadBlocked = false;
	}
	
}
