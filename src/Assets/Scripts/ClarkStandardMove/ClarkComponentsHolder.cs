using UnityEngine;

/// <summary>
/// Holds all components that are needed for Clark, is a helper for the AwakeCall manager.
/// This component is not queried at the level start of iterated but static code, rather
/// than this global one.
/// </summary>
internal class ClarkComponentsHolder : MonoBehaviour {
  #region Inspector
  //model GameObject
  public GameObject clarkFigure_move,
    clarkTurret_move, // Components to fiddle with character
    cameraDolly_move;
  public Transform clarkVisuals_trans; // Root object 
  public GameObject clarkBase_anim, // Animation Components
    clarkTurret_anim,
    clarkTowelBox_move, // TowelBox for unfolding and attaching
    clarkTowelSelf_move; // Towel self for unfolding and attaching
  //materials for Opacity Control
  public Renderer grappleBeam_glow; // Renderer for glowing effect VFX
  //malleable position Vector for grapple gun
  public Transform positionGrappleSnap; // grappling point 
  public Transform boxesZerospace;
  //Audio Components
  public AudioSource audioCannotMove,
    audioGrappleUp,
    audioGrappleDown;
  //subscript scipts
  public CameraSmoothRotate cameraControl;
  public ClarkDamageBeam clarkDamageControl;
  #endregion

  /// <summary>
  /// Publishes inspector references to Common for other scripts' Awake and setUp. It must run
  /// before them, and every inspector field that has its transform read below must be assigned or
  /// this throws.
  /// </summary>
  internal void Awake() {
    //load into variables
    Common.clarkFigure_move = clarkFigure_move;
    Common.clarkFigure_trans = clarkFigure_move.transform;
    Common.clarkTurret_move = clarkTurret_move;
    Common.clarkTurret_trans = clarkTurret_move.transform;
    Common.clarkVisuals_trans = clarkVisuals_trans;
    Common.cameraDolly_move = cameraDolly_move;
    Common.cameraDolly_trans = cameraDolly_move.transform;
    Common.clarkBase_anim = clarkBase_anim;
    Common.clarkTurret_anim = clarkTurret_anim;
    Common.clarkTowelBox_move = clarkTowelBox_move;
    Common.clarkTowelSelf_move = clarkTowelSelf_move;
    Common.grappleBeam_glow = grappleBeam_glow;
    Common.positionGrappleSnap = positionGrappleSnap;
    Common.boxesZerospace = boxesZerospace;
    Common.audioCannotMove = audioCannotMove;
    Common.audioGrappleUp = audioGrappleUp;
    Common.audioGrappleDown = audioGrappleDown;
    // ClarkControlBrain reads this value in its Awake and stores it again.
    Common.cameraControl = cameraControl;
    Common.clarkDamageControl = clarkDamageControl;
  }
}
