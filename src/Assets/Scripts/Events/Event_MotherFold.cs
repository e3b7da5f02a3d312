/*
 * Once its timer starts, this event parents Clara to the dish and plays the "unfold" clip once. A
 * coroutine then waits a fixed 14 seconds and hands over to the fight: it re-parents Clara, moves
 * the animated sphere away, puts the game sphere in its place, starts the mother fight and
 * captures the respawn state.
 */
using UnityEngine;
using System.Collections;

// Starts the mother's fold and ending iteraction
class NarrativeEventMotherFold : NarrativeEventTimed {

    public Transform motherSphere_game;
    public Transform motherSphere_animated;
    public Transform clara_trans;
    public Transform clara_zerospace;
    public Transform dish_trans;
    public Animation fold_anim;
    public MotherControlHeart motherControl;

    public GameStateLevelSave gameStateLevelSave;

    public Transform respawnPoint_trans;
    public GridDirection clarkRespawnHeading = GridDirection.None;

	protected override void completeEvent () {
        clara_trans.parent = dish_trans;
        fold_anim.wrapMode = WrapMode.Once;
        fold_anim.Play("unfold");
        StartCoroutine(waitForAnimationEnd());
	}

    private IEnumerator waitForAnimationEnd()
    {
        // The base timed class stops all coroutines when the event finalizes, so this wait only
        // completes if duration is at least 14 seconds.
        yield return new WaitForSeconds(14.0f);

        clara_trans.parent = clara_zerospace;
        clara_trans.position = new Vector3(clara_trans.position.x, 0, clara_trans.position.z);
        
        // The old position is saved first because the next line overwrites it by lifting the
        // animated sphere to a height of 2000.
        Vector3 tempPos = motherSphere_animated.position;
        motherSphere_animated.position = new Vector3(motherSphere_animated.position.x, 2000f, motherSphere_animated.position.z);

        motherSphere_game.position = tempPos;

        motherControl.startMotherFight();

        gameStateLevelSave.captureClarkState(clarkRespawnHeading, true, true, true, respawnPoint_trans.position);

    }


}
