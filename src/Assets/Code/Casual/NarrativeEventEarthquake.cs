using UnityEngine;


// NarrativeEvent extension




// Specific event that triggers a shake of the main camera.
internal class NarrativeEventEarthquake : NarrativeEventTimed {
    
	public Vector3 shakeAmount = Vector3.zero;

	
	
	
	protected override void completeEvent() {
		Common.cameraControl.earthquakeShake(duration, shakeAmount);
		
        if(this.audio != null)
            this.audio.Play();
	}
	
	
	
	
	
	
	
	internal override void interruptResetEvent() {
		base.interruptResetEvent();
		
		
        // Undoes what completeEvent started: the camera is reset and the sound stopped.
        Common.cameraControl.resetClarkCamera();
		
		if(this.audio != null)
            this.audio.Stop();
		
	}
}
