/*
 * Plays an explosion in one step and finishes the event immediately: it spawns a prefab, plays an
 * optional sound and optionally shakes a camera effects object with iTween. After the shake, a
 * coroutine eases that object back onto the camera dolly.
 */
using UnityEngine;
using System.Collections;


// NarrativeEvent extension




// Specific event that triggers a particle emission.
public class NarrativeEventExplosion : NarrativeEvent {

    public Transform prefabExplosion;
    public Transform explosionCenter;

    public AudioSource explosionSound;
    
	public GameObject cameraFXBox;
    public Transform cameraDolly;

    public float duration = 0.5f;






    public override void executeEvent() {
        // Without an explicit explosionCenter, the prefab spawns at this event's own position.
        if (explosionCenter != null) {
            Instantiate(prefabExplosion, explosionCenter.position, Quaternion.identity);
            
        } else {
            Instantiate(prefabExplosion, this.transform.position, Quaternion.identity);
        }
		
		
		if(explosionSound != null) {
			explosionSound.Play();
		}
		
		
		
		// The shake amount is fixed at (2, 1, 2) for duration seconds, and it runs only when
		// cameraFXBox is assigned.
		if(cameraFXBox != null)
			EarthquakeShake(duration, new Vector3(2, 1, 2));
        
		
		
		
		// Finalizes right away, so the timeline continues while the shake and camera reset are
		// still running.
		finalizeEvent();
	}
		
		
		
    public void EarthquakeShake(float duration, Vector3 amount) {

		Hashtable hash = new Hashtable();
		hash.Add("amount", amount);
		hash.Add("time", duration);

		iTween.ShakePosition(cameraFXBox, hash);
		
		
		StartCoroutine(delayReset());
        
    }
	
	
	
	private IEnumerator delayReset() {
		// Waits duration + 0.2 seconds (0.7 seconds by default) so the iTween shake has ended
		// before the position is pulled back.
		yield return new WaitForSeconds(duration + 0.2f);

		StartCoroutine(resetCamAfterQake());
	}



    /// <summary>
    /// Each frame closes 6 × deltaTime of the remaining gap to the dolly. It stops once the squared
    /// distance is at most 0.005, about 0.07 units.
    /// </summary>
    private IEnumerator resetCamAfterQake() {
        while((cameraFXBox.transform.position - cameraDolly.position).sqrMagnitude > .005f) {
            cameraFXBox.transform.position = Vector3.Lerp(cameraFXBox.transform.position, cameraDolly.position, Time.deltaTime * 6);
            yield return null;
        }
    }
}
