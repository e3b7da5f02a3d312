using UnityEngine;
using System.Collections;


// NarrativeEvent extension




// Specific event that triggers a load of the next level. On the purpose of introducing a narrative into the flow
// between levels.
internal class NarrativeEventLevelLeave : NarrativeEventTimed {
    
	public bool preventRespawn;
    public ClarkDamageBeam clarkDamageControl;

    public float leaveDelay = 3.0f;


	
	/// <summary>
	/// Respawn is blocked right away. The level is left leaveDelay seconds later, 3 by default,
	/// passing the current level index.
	/// </summary>
	protected override void completeEvent() {
        if (preventRespawn)
            clarkDamageControl.preventRespawn();

        StartCoroutine(waitForLevelLeave());
	}




    private IEnumerator waitForLevelLeave() {
        yield return new WaitForSeconds(leaveDelay);

        Common.mainManager.leaveLevel(Application.loadedLevel);
    }
}
