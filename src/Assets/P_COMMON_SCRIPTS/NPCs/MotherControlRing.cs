/*
 * Controls one ring of the boss. setUp records its starting local pose. explode marks it damaged
 * and, a tenth of a second later, lifts it to y 1000 and spawns an explosion where it was. respawn
 * either restores the recorded pose or keeps the ring lifted, according to the stored damage flag.
 */
using UnityEngine;
using System.Collections;

public class MotherControlRing : MonoBehaviour {
	
	public Transform ringPart_trans;
	public Transform prefabExplosion;
	public NarrativeTimeline narrativeDeadTimeline;
	private Vector3 initialRingPosition;
	private Quaternion initialRingRotation;
	internal bool ringDamaged;
	

	public void setUp (MotherControlHeart heartControl) {
		initialRingPosition = ringPart_trans.localPosition;
		initialRingRotation = ringPart_trans.localRotation;
	}
	

	/// <summary>
	/// Undamaged rings get their recorded local pose back, while damaged ones are moved to world y
	/// 1000 to stay out of play.
	/// </summary>
	public void respawn (bool damaged) {
		StopAllCoroutines();
		if (!damaged) {
			ringDamaged = false;
			ringPart_trans.localPosition = initialRingPosition;
			ringPart_trans.localRotation = initialRingRotation;
		} else {
			ringDamaged = true;
			Vector3 delayedPosition = new Vector3(ringPart_trans.position.x, 1000, ringPart_trans.position.z);
			ringPart_trans.position = delayedPosition;
		}
	}
	

	public void explode () {
		ringDamaged = true;
		StartCoroutine(explosionTimer());
	}
	
	
	private IEnumerator explosionTimer () {
		yield return new WaitForSeconds(0.1f);
		// The position is captured first because removeFromScene moves the ring away before the
		// explosion is placed.
		Vector3 explosionCenter = ringPart_trans.position;
		removeFromScene();
		showExplosionObject(explosionCenter, ringPart_trans.localRotation);
	}
	

	private void showExplosionObject (Vector3 explosionCenter, Quaternion rotation) {
		if (prefabExplosion != null) {
			Instantiate(prefabExplosion, explosionCenter, rotation);
		}
	}
	
	
	private void removeFromScene () {
		Vector3 delayedPosition = new Vector3(ringPart_trans.position.x, 1000, ringPart_trans.position.z);
		ringPart_trans.position = delayedPosition;
		if (narrativeDeadTimeline != null) {
			narrativeDeadTimeline.switchOn();
		}
	}
	
	
}
