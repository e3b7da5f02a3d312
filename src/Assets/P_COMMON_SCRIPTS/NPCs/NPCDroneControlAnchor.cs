using UnityEngine;

// Stores references to basic components that are needed by the other elements.
// New component can be added to anchor for direct access from all elements
// that have access to the Anchor component.

internal class NPCDroneControlAnchor : MonoBehaviour {

	private PatternDroneControlBrain brainControl;
	private NPCDroneControlBase baseControl;

	internal DroneType droneType;
	

	/// <summary>
	/// Must run before the getters are used, which return null until then. droneType is copied at
	/// this point.
	/// </summary>
	public void setUp (NPCDroneControlHeart heartControl) {
		brainControl = heartControl.brainControl;
		baseControl  = heartControl.baseControl;
		droneType	 = heartControl.droneType;
	}
	

	internal PatternDroneControlBrain getDroneBrainControl () {
		return brainControl;
	}
	
	
	internal NPCDroneControlBase getDroneBaseControl () {
		return baseControl;
	}
	
}
