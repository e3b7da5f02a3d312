using UnityEngine;



// Extension to the NarrativeEvent class




// Control special camera behaviour during narrative events.
internal class NarrativeCamera : MonoBehaviour {
    
	
    public float cameraSpeed = 2.0f;
    

    public bool lookBack = true;








	// Private methods

	internal void focusCamera(GenericCallback eventCallback) {
		Common.cameraControl.LookAt(cameraSpeed, transform, eventCallback);
	}
	
	/// <summary>
	/// With lookBack off the callback runs at once, so the timeline continues without waiting for
	/// any camera move back.
	/// </summary>
	internal void restallCamera(GenericCallback timelineCallback) {
		if (lookBack) {
			Common.cameraControl.lookBack(timelineCallback);
		
		} else {
			timelineCallback();
		}
	}
	
	
	
	internal void interruptCameraMove() {
		Common.cameraControl.resetClarkCamera();
	}
}
