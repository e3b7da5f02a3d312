using UnityEngine;

/// <summary>
/// Plays walk or idle clips and turns the walkbase so the fixed-direction walk clip matches the
/// grid direction.
/// </summary>
public class ClarkAnimationStandardMove : MonoBehaviour {
#region member
  ClarkControlBase controlWalkbase;
  private Transform walkbaseTrans;
  private Animation walkbaseAnimation;
  private Animation turretAnimation;
  /// <summary>
  /// Must equal the walkbase's facing at start; all turns below are relative to it.
  /// </summary>
  private GridDirection bufferedMoveDrection = GridDirection.ZPositiv;
  private Vector3 eulerAngle90 = new Vector3(0f, 90f, 0f);
  private Vector3 eulerAngle180 = new Vector3(0f, 180f, 0f);
  private Vector3 eulerAngle270 = new Vector3(0f, 270f, 0f);
  private const float animationBlendFactor = 0.2f;
  #endregion

  private void Awake() {
    // These Common references must already be assigned when this Awake runs.
    controlWalkbase = Common.clarkBaseControl;
    walkbaseTrans = Common.clarkBase_anim.transform;
    walkbaseAnimation = Common.clarkBase_anim.animation;
    turretAnimation = Common.clarkTurret_anim.animation;
    walkbaseAnimation.wrapMode = WrapMode.Loop;
    turretAnimation.wrapMode = WrapMode.Loop;
  }

  private void Update() {
    GridDirection clarkMoveDirection = controlWalkbase.getMoveDirection();

    if (clarkMoveDirection == GridDirection.None) { // turn off
      walkbaseAnimation.CrossFade("idle", animationBlendFactor);
      turretAnimation.Stop();
    } else {
      walkbaseAnimation.CrossFade("walk", animationBlendFactor);
      turretAnimation.CrossFade("walk", animationBlendFactor);
    }

    /*
     * This is a tricky bit to solve. The walking animation is given in only one static direction,
     * but the walkbase obviously get's turned by the trile it moves towards, 
     * That way we can have pits etc. without worrying (for now). Instead of calculating a lot we now simply
     * turn the animation skeleton accordingly to the targeted direction caused by player input (and grid, dependend
     * on the graphic assets).
     */
    switch (bufferedMoveDrection) {
      // Rotate adds to the current rotation, so each case turns by the difference between old and
      // new direction. A positive y angle turns +z toward +x; 90 from ZPositiv gives XPositiv.
      // Same direction or None hits no case and does not turn.
      case GridDirection.ZNegativ: // last direction look at -z axis
        switch (clarkMoveDirection) {
          case GridDirection.XNegativ:
            walkbaseTrans.Rotate(eulerAngle90); // do a 90 turn to now move along -x axis
            break;
          case GridDirection.ZPositiv:
            walkbaseTrans.Rotate(eulerAngle180); // do 180 for a +z walk
            break;
          case GridDirection.XPositiv:
            walkbaseTrans.Rotate(eulerAngle270); // do 270 for a +x walk
            break;
        }
        break;
      case GridDirection.XNegativ: // last direction along -x axis
        switch (clarkMoveDirection) {
          case GridDirection.ZNegativ:
            walkbaseTrans.Rotate(eulerAngle270); // do a 270 turn to now move along -z axis
            break;
          case GridDirection.ZPositiv: 
            walkbaseTrans.Rotate(eulerAngle90); // do a 90 turn to now move along +z axis
            break;
          case GridDirection.XPositiv:
            walkbaseTrans.Rotate(eulerAngle180); // do a 180 for a +x walk
            break;
        }
        break;
      case GridDirection.ZPositiv: // last direction z axis
        switch (clarkMoveDirection) {
          case GridDirection.ZNegativ:
            walkbaseTrans.Rotate(eulerAngle180); // another 180 for -z walk
            break;
          case GridDirection.XNegativ:
            walkbaseTrans.Rotate(eulerAngle270); // another 270 for -x walk
            break;
          case GridDirection.XPositiv:
            walkbaseTrans.Rotate(eulerAngle90); // another 90 for +x walk
            break;
        }
        break;
      case GridDirection.XPositiv:
        switch (clarkMoveDirection) {
          case GridDirection.ZNegativ:
            walkbaseTrans.Rotate(eulerAngle90);
            break;
          case GridDirection.XNegativ:
            walkbaseTrans.Rotate(eulerAngle180);
            break;
          case GridDirection.ZPositiv:
            walkbaseTrans.Rotate(eulerAngle270);
            break;
        }
        break;
    }
    // Idle frames keep the last facing, so the next move turns relative to where the walkbase
    // actually looks.
    if (clarkMoveDirection != GridDirection.None) // if currently moving: !Can change direction
      bufferedMoveDrection = clarkMoveDirection;
  }

    internal void stopAnimation() {
    // Only fades to idle if a clip is playing; the turret stops at once.
    if (walkbaseAnimation != null && walkbaseAnimation.isPlaying) {
      walkbaseAnimation.CrossFade("idle", animationBlendFactor);
    }

    if (turretAnimation != null) {
      turretAnimation.Stop();
    }
  }
}
