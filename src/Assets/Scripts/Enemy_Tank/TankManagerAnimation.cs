/*
 * Plays the tank head's look-around cycle and the chain track animations, using coroutines to time
 * each step. A head cycle has four steps: eyeTurnRight forward, then reversed, then eyeTurnLeft
 * forward, then reversed, each lasting the clip length plus 0.1 s. animatesHead stays true for the
 * whole cycle so that repeated start calls cannot overlap it. Chain moves loop at a speed scaled
 * from the move speed, and chain turns stop themselves after a time derived from the base rotation
 * speed. None of this state is saved; restoring simply resets to idle.
 */
using UnityEngine;
using System.Collections;

public class TankManagerAnimation : EnemyPatternAnimation {

    private enum HeadAnimationType {
        lookRight,
        lookRightInverse,
        lookLeft,
        lookLeftInverse
    }
    /// <summary>
    /// Chain playback speed is the move speed divided by this, so a speed of 15 plays the clip at
    /// 2x.
    /// </summary>
    private const float animationSpeedTranslate = 7.5f;

    private Animation animHead;
    private Animation animChains;

    private EnemySaveData saveData;

    private bool animatesHead;
    private bool continueHeadAnim;
    private bool animatesChains;
    private HeadAnimationType currentHeadAnimation;

    private float animationHeadLength;
    private float animationHeadPause;
    private float animationChainsTurnLength;

    public override void setUp(EnemyPatternHeart heartControl) {
        TankControlHeart tankControl = (TankControlHeart) heartControl;

        animHead = tankControl.head_anim;
        animChains = tankControl.chains_anim;

        animationHeadPause = 1.0f;

        animChains.wrapMode = WrapMode.Loop;

        // With the default rotation speed of 1.4, a chain turn runs for 1.3 s before its coroutine
        // stops it.
        animationChainsTurnLength = tankControl.baseRotationSpeed - 0.1f;

        // The 0.1 s padding puts a gap after each clip before the next one is sampled. This
        // follows the blending concern described in startHeadAnimation.
        animationHeadLength = animHead["eyeTurnRight"].length + 0.1f;

        initialize();
    }

    private void initialize() {

        animHead.Stop();
        animChains.Stop();

        animatesHead = false;
        continueHeadAnim = false;
        animatesChains = false;
    }

    /// <summary>
    /// The save data is ignored; every restore returns to stopped clips and cleared flags.
    /// </summary>
    public override void restoreSavedState(EnemySaveData saveData) {
        initialize();
    }

    public override void saveCurrentState(EnemySaveData saveData) {  }

    /// <summary>
    /// StopAllCoroutines also cancels pending head steps and chain-turn stops, so no later step
    /// restarts a clip.
    /// </summary>
    public override void stopAllAnimations() {

        animHead.Stop();
        animChains.Stop();
        StopAllCoroutines();
    }

    internal void startHeadAnimation() {

        //	We want a continuous rhythmic head animation
        //		however when an animation clip is sampled
        //		straight away after an other, both animations
        //		blend into each other  

        if ( ! animatesHead) {

            // animatesHead blocks a second cycle from starting until the running one clears it.
            continueHeadAnim = true;
            animatesHead = true;

            currentHeadAnimation = HeadAnimationType.lookRight;

            // speed and time are reset because the reverse step leaves this clip at speed -1 and
            // at its end.
            animHead["eyeTurnRight"].speed = 1;
            animHead["eyeTurnRight"].time = 0f;
            animHead.Play("eyeTurnRight");

            StartCoroutine(completeHeadAnimationCycle());
        }
    }

    internal void stopHeadAnimation() {

        continueHeadAnim = false;

    }

    internal void setChainAnimationSpeed(float speed) {

        // Zero stops the chains. Any other value updates the speed and starts the loop only if the
        // chains are not already animating.
        if (speed != 0) {

            animChains["chains_move_forward"].speed = speed / animationSpeedTranslate;

            if ( ! animatesChains) {

                animChains.Play("chains_move_forward");
                animatesChains = true;
            }
        }
        else {
            animChains.Stop();
            animatesChains = false;
        }
    }

    internal void setChainAnimationTurn(RotationDirection direction) {

        // Clockwise turns play the left-turn clip backwards.
        switch (direction) {
            case RotationDirection.Clock:
                animChains["chains_turn_left"].speed = -1f;
                break;
            case RotationDirection.Counterclock:
                animChains["chains_turn_left"].speed = 1f;
                break;
        }

        //	Note: we need to interrupt any its other potential animated states that
        //		the chains might have in order to continue on the next clip
        if ( ! animatesChains) {
            animChains.Play("chains_turn_left");
        }
        else {
            animChains.CrossFade("chains_turn_left");
        }

        // Each call starts its own stop timer, so the chains stop animationChainsTurnLength after
        // this call unless a later call or stopAllAnimations intervenes.
        StartCoroutine(completeChainsTurnAnimation());
        animatesChains = true;
    }

    internal void stopChainAnimation() {
        animChains.Stop();
    }


    private IEnumerator completeChainsTurnAnimation() {

        yield return new WaitForSeconds(animationChainsTurnLength);

        animChains.Stop();
        animatesChains = false;
    }

    /// <summary>
    /// Completes the head animation cycle. As we play the head animation in two parts, we need to reflect where 
    /// in the head animation cycle we are. 
    /// </summary>
    private IEnumerator completeHeadAnimationCycle() {

        yield return new WaitForSeconds(animationHeadLength);

        // After a stop request, a forward step (lookRight or lookLeft) still plays its reverse so
        // the head returns to rest. After a reverse step, the cycle ends at once.
        if (continueHeadAnim | currentHeadAnimation == HeadAnimationType.lookRight | currentHeadAnimation == HeadAnimationType.lookLeft) {

            switch (currentHeadAnimation) {

                case HeadAnimationType.lookRight:

                    currentHeadAnimation = HeadAnimationType.lookRightInverse;

                    animHead["eyeTurnRight"].speed = -1;
                    animHead["eyeTurnRight"].time = animHead["eyeTurnRight"].length;
                    animHead.Play("eyeTurnRight");

                    // Once stopped, the reverse clip is still given its full length before
                    // animatesHead is cleared.
                    if (continueHeadAnim) {
                        StartCoroutine(completeHeadAnimationCycle());
                    }
                    else {
                        StartCoroutine(endHeadAnimation(animationHeadLength));
                    }

                    break;


                case HeadAnimationType.lookRightInverse:

                    currentHeadAnimation = HeadAnimationType.lookLeft;

                    animHead["eyeTurnLeft"].speed = 1;
                    animHead["eyeTurnLeft"].time = 0.0f;
                    animHead.Play("eyeTurnLeft");

                    StartCoroutine(completeHeadAnimationCycle());



                    break;


                case HeadAnimationType.lookLeft:

                    currentHeadAnimation = HeadAnimationType.lookLeftInverse;

                    animHead["eyeTurnLeft"].speed = -1;
                    animHead["eyeTurnLeft"].time = animHead["eyeTurnLeft"].length;
                    animHead.Play("eyeTurnLeft");

                    if (continueHeadAnim) {
                        StartCoroutine(completeHeadAnimationCycle());
                    }
                    else {
                        StartCoroutine(endHeadAnimation(animationHeadLength));
                    }


                    break;


                case HeadAnimationType.lookLeftInverse:

                    // The cycle ends here and is only restarted by the next startHeadAnimation
                    // call. With the 1.0 s pause, that call is ignored for one second after the
                    // last step.
                    if (continueHeadAnim) {

                        if (animationHeadPause == 0.0f) {
                            animatesHead = false;
                        }
                        else {
                            StartCoroutine(endHeadAnimation(animationHeadPause));
                        }
                    }
                    else {
                        animatesHead = false;
                    }

                    break;
            }
        }
        else {
            animatesHead = false;
        }

    }

    /// <summary>
    /// Clears animatesHead after the given delay, which allows startHeadAnimation to begin a new
    /// cycle.
    /// </summary>
    private IEnumerator endHeadAnimation(float yieldTime) {
        yield return new WaitForSeconds(yieldTime);

        animatesHead = false;
    }
}
