/*
 * extendBridge tweens the bridge along z over extendTime; resetBridge stops any tween and snaps
 * the bridge back to its Awake local position.
 */
using UnityEngine;
using System.Collections;

public class MotherControlBridge : MonoBehaviour {
	
	public float extendDistance = 10f;
	public float extendTime = 3f;
	
	private Vector3 initialBridgePosition;
	private iTween.EaseType extendCurve = iTween.EaseType.easeInOutQuad;
	private Hashtable moveHT = new Hashtable();
	
	
	public void Awake () {
		initialBridgePosition = transform.localPosition;
	}
	
	
	public void extendBridge () {
		moveHT.Clear();
		// MoveBy is relative, so each call extends the bridge another extendDistance along z.
		moveHT.Add("z", extendDistance);
		moveHT.Add("time", extendTime);
		moveHT.Add("easetype", extendCurve);
		
		iTween.MoveBy(gameObject, moveHT);
	}
	
	
	public void resetBridge () {
		iTween.Stop(gameObject);
		transform.localPosition = initialBridgePosition;
	}
	
}
