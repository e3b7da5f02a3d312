/*
 * Overrides completeEvent to show the tractor beam glow and animate the pickup in two overlapping
 * coroutines. The beam drops and widens at once, while the ship starts rising 1.5 seconds later.
 * The rise speed and the beam growth speed both accelerate per frame.
 */
using UnityEngine;
using System.Collections;


// NarrativeEvent extension




// Specific event that triggers Clara's beaming up it's ship, after it is destroyed.
internal class NarrativeEventClaraBeamUp : NarrativeEventTimed {

    public Transform claraRotate_trans;
    public Renderer tractorBeam_glow;

    private Transform tractorBeam_trans;
    private Transform claraMove_trans;
   
    private float moveUpSpeed = 0.1f;
    private float moveUpAccel = 1.0f;

    private float scaleSpeed = 0.1f;
    private float scaleAccel = 80f;





	protected override void completeEvent() {
		// These transforms are looked up here, before the coroutines start, because both
		// coroutines read them on their first frame. claraMove_trans is the parent of
		// claraRotate_trans, so the lift moves the parent and the spin acts on the child.
		tractorBeam_trans = tractorBeam_glow.gameObject.transform;
        claraMove_trans = claraRotate_trans.parent;
		
		tractorBeam_glow.enabled = true;
		
        StartCoroutine(moveBeamDown());
        StartCoroutine(timeMoveDelay());
	}



    IEnumerator timeMoveDelay() {
        yield return new WaitForSeconds(1.5f);

        StartCoroutine(moveClaraUp());
    }



    /// <summary>
    /// Rises until world y reaches 100. Speed starts at 0.1 and gains moveUpAccel (1.0) per second,
    /// so after one second it is about 1.1 units per second. Rotation uses the same speed, scaled
    /// by 5 around y and -2 around z, so the spin quickens along with the lift.
    /// </summary>
    IEnumerator moveClaraUp() {
        while (claraMove_trans.position.y < 100) {
            claraMove_trans.position = new Vector3(claraMove_trans.position.x, claraMove_trans.position.y + moveUpSpeed * Time.deltaTime, claraMove_trans.position.z);
            claraRotate_trans.Rotate(0, 5 * moveUpSpeed * Time.deltaTime, -2 * moveUpSpeed * Time.deltaTime);
            moveUpSpeed += moveUpAccel * Time.deltaTime;
            yield return null;
        }
    }



    /// <summary>
    /// First phase: moves the beam down 200 units per second until y is at most 248. Second phase:
    /// grows x and z scale at an accelerating rate (scaleSpeed gains 80 per second) until z scale
    /// reaches 14.5.
    /// </summary>
    IEnumerator moveBeamDown() {
        while (tractorBeam_trans.position.y > 248) {
            tractorBeam_trans.position = new Vector3(tractorBeam_trans.position.x, tractorBeam_trans.position.y - 200 * Time.deltaTime, tractorBeam_trans.position.z);
            yield return null;
        }

        while (tractorBeam_trans.localScale.z < 14.5f) {
            tractorBeam_trans.localScale = new Vector3(tractorBeam_trans.localScale.x + scaleSpeed * Time.deltaTime, tractorBeam_trans.localScale.y, tractorBeam_trans.localScale.z + scaleSpeed * Time.deltaTime);
            scaleSpeed += scaleAccel * Time.deltaTime;
            yield return null;
        }
    }
}
