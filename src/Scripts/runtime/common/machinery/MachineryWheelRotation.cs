/*
 * Spins its own transform around one chosen local axis at rotationSpeed degrees per second, scaled
 * by frame time so the speed does not depend on frame rate.
 */
using UnityEngine;

public class MachineryWheelRotation : MonoBehaviour {

	public enum RotationAxis{x,y,z}

	public RotationAxis rotationAxis = RotationAxis.z;
	public float rotationSpeed = 40.0f;

	private Transform wheel;

	internal void Awake() {
		wheel = transform;
	}

	internal void Update() {
	switch(rotationAxis){
			case RotationAxis.x:
				wheel.Rotate(rotationSpeed * Time.deltaTime,0f,0f);
				break;
			case RotationAxis.y:
				wheel.Rotate(0f,rotationSpeed * Time.deltaTime,0f);
				break;
			case RotationAxis.z:
				wheel.Rotate(0f,0f,rotationSpeed * Time.deltaTime);
				break;
		}
	}
}
