/*
 * Overrides completeEvent to play the "CannonShot" animation and optional audio. It also starts
 * two timers: one spawns the nozzle explosion prefab and the other starts sliding the bullet along
 * its local x axis.
 */
using UnityEngine;
using System.Collections;


// NarrativeEvent extension




// Specific event that triggers the Cannon's firing sequence.
internal class NarrativeEventCannonFire : NarrativeEventTimed {

    public Transform bullet_trans;

    public Animation actionScene_anim;
    public AudioSource actionScene_audio;



    public Transform prefabNozzleExplosion;
    public Transform explosionCenter;

    /// <summary>
    /// Both delays are 1.8 × 2.0 = 3.6 seconds, so the nozzle explosion and the bullet's motion
    /// begin at about the same moment after completeEvent.
    /// </summary>
    private float bulletDelay = 1.8f * 2.0f;
    private float explosionDelay = 1.8f * 2.0f;

    private float bulletSpeed = 60f;


	protected override void completeEvent() {
		StartCoroutine(nozzleExplosionDelay());
		StartCoroutine(bulletMoveDelay());

        actionScene_anim.Play("CannonShot");
        if(actionScene_audio != null)
			actionScene_audio.Play();
	}


    private IEnumerator bulletMoveDelay() {
        yield return new WaitForSeconds(bulletDelay);

        StartCoroutine(moveBullet());
    }


    private IEnumerator nozzleExplosionDelay() {
        yield return new WaitForSeconds(explosionDelay);
		
		if(prefabNozzleExplosion != null) {
			Instantiate(prefabNozzleExplosion, explosionCenter.position, Quaternion.identity);
		}
	}


    private IEnumerator moveBullet() {
        
		// Each frame moves the bullet by bulletSpeed × deltaTime toward negative local x until x
		// passes -1000. Starting from x = 0 at 60 units per second, that takes about 16.7 seconds.
		while (bullet_trans.localPosition.x > -1000f) {
            bullet_trans.localPosition = new Vector3(bullet_trans.localPosition.x - bulletSpeed * Time.deltaTime, bullet_trans.localPosition.y, bullet_trans.localPosition.z);
            yield return null;
        }
    }
	
	
	
	internal override void interruptResetEvent() {
		// Returns the bullet to its local origin so a replay of the event starts from the same
		// spot, then runs the base reset.
		bullet_trans.localPosition = Vector3.zero;
		
		base.interruptResetEvent();
	}
}
