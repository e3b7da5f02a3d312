using UnityEngine;

/// <summary>
/// Lets the camera follow its hinge smoothly and keeps the dolly aligned with the turret.
/// </summary>
internal class CameraSmoothFollow : MonoBehaviour {
  #region Inspector
  public Transform cameraHinge;
  public Transform cameraDolly;
  public Transform turret;
  public float smoothmove = 2f;
  #endregion

  #region Member
  private Transform followClarkCamera;
  #endregion

  internal void Awake() {
    followClarkCamera = transform;
  }

  internal void LateUpdate() {
    cameraDolly.rotation = turret.rotation;
    Vector3 currentPosition = followClarkCamera.position;
    Vector3 targetPosition = cameraHinge.position;
    // Moves a fixed share of the remaining gap each frame: with smoothmove 2 at 60 fps that is
    // about 3%, so the camera eases in and never overshoots.
    followClarkCamera.position = Vector3.Lerp(currentPosition, targetPosition, Time.deltaTime * smoothmove);
  }
}
