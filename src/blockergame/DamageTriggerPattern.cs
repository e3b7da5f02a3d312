/*
 * Makes an object destructible by bullets. A bullet-layer collider entering or staying in the
 * trigger starts a coroutine. It ramps up a buzzing sound while the bullet stays within four
 * units, and explodes the object if the bullet is still there after meltTime. The explosion
 * coroutine waits beamImpactDelay, moves the object 1000 units up, then spawns the explosion
 * prefab at the old centre. Subclasses hook in through the virtual reaction, exit, explode and
 * remove methods.
 */
using UnityEngine;
using System.Collections;

public class DamageTriggerPattern : MonoBehaviour {
	
	protected const float triggerRadius = 4.0f;

	protected const float bruzzlerVolumeMin = 0.3f;
	protected const float bruzzlerVolumeStep = 0.3f;

	public float meltTime = 0.3f;
	public float beamImpactDelay = 0.2f;

	public Transform damagedObject;
	public Transform prefabExplosion;
	public AudioSource audioBeamImpact;
	public AudioSource audioLaserBruzzler;

	protected Collider damageTrigger;
	protected Transform damageTrigger_trans;
	protected bool triggered;

	protected float meltStartTime;
	protected float soundTimeStart;

	protected Transform hittingBullet;

	protected bool isVulnerable = true;

	internal virtual void Awake () {
		damageTrigger = collider;
		damageTrigger_trans = damageTrigger.transform;
		damageTrigger.enabled = true;
		// Disabling the behaviour stops its per-frame updates, but Unity still delivers trigger
		// callbacks to a disabled MonoBehaviour, so detection keeps working.
		enabled = false;
	}

	public virtual void resetTrigger(bool active){
		damageTrigger.enabled = active;
		triggered = false;
		hittingBullet = null;
		meltStartTime = 0;
	}

	internal void OnTriggerEnter(Collider enteringCollider) {
		if(isVulnerable){
			GameObject collidingObject = enteringCollider.gameObject;
			// The triggered flag stops a second bullet from starting another coroutine while one
			// is running.
			if(collidingObject.layer == Common.LAYER_BULLETS && !triggered){ 
				additionalTriggerReaction();
				audioLaserBruzzler.volume = bruzzlerVolumeMin;
				audioLaserBruzzler.Play();
				soundTimeStart = Time.time;

				triggered = true;
				hittingBullet = collidingObject.transform;
				meltStartTime = Time.time;
				StartCoroutine(meltDownTimer());
			}
		}
	}

	internal void OnTriggerStay(Collider stayingCollider){
		if(isVulnerable){
			GameObject collidingObject = stayingCollider.gameObject;
			// Stay repeats the enter logic, so a bullet already inside when the trigger is
			// re-enabled still starts the melt.
			if(!triggered && collidingObject.layer == Common.LAYER_BULLETS){ 
				additionalTriggerReaction();
				audioLaserBruzzler.volume = bruzzlerVolumeMin;
				audioLaserBruzzler.Play();
				soundTimeStart = Time.time;
			
				triggered = true;
				hittingBullet = collidingObject.transform;
				meltStartTime = Time.time;
				StartCoroutine(meltDownTimer());
			}
		}
	}

	protected virtual IEnumerator meltDownTimer(){
		while(hittingBullet != null){
			float soundTime = Time.time - soundTimeStart;
			// Volume grows by 0.3 per second from 0.3, e.g. 0.39 at the default meltTime of 0.3 s
			// and 0.6 after one second.
			audioLaserBruzzler.volume = bruzzlerVolumeMin + (bruzzlerVolumeStep * soundTime);
			float bulletDistanceSqr = (damageTrigger_trans.position - hittingBullet.position).sqrMagnitude;
			// Compares squared distance with 16 to avoid a square root; a bullet more than 4 units
			// away cancels the melt.
			if(bulletDistanceSqr > triggerRadius * triggerRadius){
				triggered = false; //immediate reversal of damage event -- no melt down;
				hittingBullet = null; //reset bullet object;
				audioLaserBruzzler.Stop();
				additionalTriggerExit();
			}else if(Time.time - meltStartTime > meltTime){
				explode();
			}
			yield return null;
		}
	}

	IEnumerator explosionTimer(){
		yield return new WaitForSeconds(beamImpactDelay);
		// The centre is read before removeFromScene moves the object away.
		Vector3 explosionCenter = damageTrigger_trans.position;
		removeFromScene();
		showExplosionObject(explosionCenter, damageTrigger_trans.localRotation);
	}
	
	protected virtual void showExplosionObject(Vector3 explosionCenter, Quaternion rotation){
		if(prefabExplosion != null){
			Instantiate(prefabExplosion, explosionCenter, Quaternion.identity);
		}
	}

	protected virtual void additionalTriggerReaction(){

	}

	protected virtual void additionalTriggerExit(){
		
	}
	
	protected virtual void explode(){
		triggered = false;
		hittingBullet = null;
		damageTrigger.enabled = false;
		audioLaserBruzzler.Stop();
		audioBeamImpact.Play();
		StartCoroutine(explosionTimer());
	}
	
	protected virtual void removeFromScene(){
		//"remove from scene";
		Vector3 stashPos = new Vector3(damagedObject.position.x, 1000, damagedObject.position.z);
		damagedObject.position = stashPos;
	}
}
