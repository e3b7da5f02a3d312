/*
 * Draws a laser beam from emitterPoint along its local right axis. Each frame it raycasts up to
 * 400 units against the solid collision layers and moves triggerBullet to the hit point or to the
 * far end. It then stretches a LineRenderer between the two ends and animates its texture,
 * scrolling along the beam while stepping through 16 stripes of a sprite sheet. With beamBlocksAI,
 * a capsule collider on layer 22 is resized to cover the beam. deactivateBeam hides everything and
 * disables the component until it is enabled again.
 */
using UnityEngine;

public class BeamEmitterControl : MonoBehaviour {
	public Transform triggerBullet; // Where should the emitter trigger impacts?
	public Transform triggerBulletHidingPlace; // Just some place for the trigger until the beam is parented correctly
	public bool beamBlocksAI = true;
	public Transform emitterPoint;
	public Material laserBeamMaterial;
	
	const int beamPoints = 2;
	const float beamStartWith = 0.8f;
	const float beamEndWidth = 0.8f;
	const float energyFlowSpeed = -1.8f;
	const float beamInfinityLength = 400; // If infinity, the the raycast uses this value
	
	const int spriteLinesOnSheet = 16; // Num of channel lines on beam sprite
	const int animationFPS = 14; // Animation process per second
	
	CapsuleCollider beamDangerCollider;
	int lastCountedIndex = -1;
	float spriteOffsetY;
	int choosenSpriteLine;
	float spriteStripeHeight; // sprite sheet of 16 lines longer than wider
	float cycleStartTime;
	
	LineRenderer beam;
	Vector3 beamStart;
	Vector3 beamEnd;
	Vector3 beamDirection;
	
	LayerMask layerBeamCollision = Common.layerSolidCollision;
	
	internal void Awake () {
		// Each stripe takes 1/16 = 0.0625 of the texture height.
		spriteStripeHeight = ( 1f / spriteLinesOnSheet );
		
		if (beamBlocksAI) {
			beamDangerCollider = emitterPoint.gameObject.AddComponent<CapsuleCollider>();
		}
		if (beamDangerCollider != null) {
			beamDangerCollider.center = new Vector3(0, -1f, 0);
			// Direction 0 lays the capsule along local X, the same axis as transform.right, which
			// the beam follows.
			beamDangerCollider.direction = 0;
			beamDangerCollider.radius = 1f;
			beamDangerCollider.height = 1f;
			beamDangerCollider.gameObject.layer = 22;
			beamDangerCollider.enabled = false;
			
			// The Rigidbody is kinematic and gravity-free, so it neither falls nor reacts to
			// forces.
			emitterPoint.gameObject.AddComponent<Rigidbody>();
			emitterPoint.rigidbody.useGravity = false;
			emitterPoint.rigidbody.isKinematic = true;
		}
		
		// Parks the bullet out of the way until Update places it.
		triggerBullet.position = triggerBulletHidingPlace.position;
		
		beam = emitterPoint.gameObject.AddComponent<LineRenderer>();
		beam.SetVertexCount(beamPoints);
		beam.SetWidth(beamStartWith, beamEndWidth);
		beam.material = laserBeamMaterial;
		beam.enabled = false;
	}
	
	internal void Start () {
		cycleStartTime = Time.time;
	}
	
	void Update () {
		
		beamStart = emitterPoint.position;
		beamDirection = emitterPoint.transform.right;
		
		Ray ray = new Ray(beamStart, beamDirection);
		RaycastHit rayHit;
		
		if (Physics.Raycast( ray, out rayHit, beamInfinityLength, layerBeamCollision) ) {
			beamEnd = rayHit.point;
			triggerBullet.position = beamEnd;
		}
		else {
			beamEnd = emitterPoint.position + (ray.direction * beamInfinityLength);
			triggerBullet.position = beamEnd;
		}
		float beamLength = (beamStart - beamEnd).magnitude;
		// Tiling grows with the beam's length: a 24-unit beam repeats the texture twice along its
		// length.
		beam.material.mainTextureScale = new Vector2(beamLength / 12f, .06f);
		
		// Compare FPS to sprite available spriteLines (16)
		
		int indexAmount = (int)(Time.timeSinceLevelLoad * animationFPS) % spriteLinesOnSheet;
		// The index changes 14 times per second and cycles 0..15; each change advances one stripe,
		// however many frames were skipped.
		if (indexAmount != lastCountedIndex) {
			// The offset uses the stripe number before the increment; stripe 3 gives 0.1875 and a
			// texture y offset of 0.8125.
			spriteOffsetY = (choosenSpriteLine * spriteStripeHeight);
			choosenSpriteLine++;
			if (choosenSpriteLine == spriteLinesOnSheet) {
				choosenSpriteLine = 0;
			}
			lastCountedIndex = indexAmount;
		}
		
		float time = Time.time - cycleStartTime;
		
		// Restarts the scroll clock every 20 seconds, capping the x offset at 20 × -1.8 = -36.
		if (time > 20f) {
			cycleStartTime = Time.time;
			time = 20f;
		}
		
		beam.material.mainTextureOffset = new Vector2(time * energyFlowSpeed, 1 - spriteOffsetY);
		
		beam.SetPosition(0, beamStart);
		beam.SetPosition(1, beamEnd);
		
		beam.enabled = true;
		
		if (beamDangerCollider != null) {
			beamDangerCollider.height = beamLength;
			// The capsule's height equals the beam's length, and centering it at half that length
			// spans it from the emitter to the beam end.
			beamDangerCollider.center = new Vector3(beamLength / 2f, -1f, 0);
			
			beamDangerCollider.enabled = true;
		}
	}

	internal void deactivateBeam () {
		triggerBullet.position = triggerBulletHidingPlace.position;
		
		beam.enabled = false;
		
		// Disabling stops Update; BeamReceiverBender re-enables the component when a bullet hits
		// it again.
		this.enabled = false;
		
		if (beamDangerCollider != null) {
			beamDangerCollider.enabled = false;
		}
	}
}
