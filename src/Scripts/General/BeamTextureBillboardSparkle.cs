/*
 * Each frame, turns this object to face the main camera, using a downward up vector.
 */
using UnityEngine;

internal class BeamTextureBillboardSparkle : MonoBehaviour {
	Transform followClarkCamera;
	
	void Awake () {
		followClarkCamera = Camera.main.transform;
	}
	
	void Update () {
		transform.LookAt( followClarkCamera.position, -Vector3.up );
	}
}
