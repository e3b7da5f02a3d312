/*
 * Keeps the camera dolly turning toward the turret every frame and runs iTween effects on a
 * separate FX box object: a position shake, a look-at move and a move back to the dolly. Busy
 * flags make a new shake or look request do nothing while one is running, and iTween clears those
 * flags through the named oncomplete methods. lookBack takes its duration from the last LookAt
 * call, so it gets zero if LookAt was never called. resetClarkCamera can cut any effect short and
 * snap the FX box back onto the dolly.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Rotates the camera dolly after the turret and runs iTween shake and look-at effects on the camera FX box.
/// </summary>
public class CameraSmoothRotate : MonoBehaviour {
  #region Inspector
  public Transform cameraDolly;
  public GameObject cameraFXBox;
  public Transform clarkTurret_move;
  #endregion

  #region Member
  private bool isShaking;
  private bool isLooking;
  private bool isPausing;
  private float cameraSpeed;
  private GenericCallback callback;
  private float smoothRotate = 10f;
  #endregion

  public void LateUpdate() {
    // Closes a share of the remaining angle each frame: at 60 fps the factor is 1/60 * 10 ≈ 0.17,
    // so about a sixth of the gap to the turret heading is covered per frame.
    cameraDolly.rotation = Quaternion.Slerp(cameraDolly.rotation, clarkTurret_move.rotation, Time.deltaTime * smoothRotate);
    // isPausing makes Pause and Resume fire once per change of Common.pauseGame, not every frame.
    if (!isPausing && Common.pauseGame) {
      iTween.Pause(cameraFXBox);
      isPausing = true;
    } else if (isPausing && !Common.pauseGame) {
      iTween.Resume(cameraFXBox);
      isPausing = false;
    }
  }

  #region Effects
  internal void earthquakeShake(float duration, Vector3 amount) {
    if (!isShaking) {
      isShaking = true;
      Hashtable shakeHash = new Hashtable();
      shakeHash.Add("amount", amount);
      shakeHash.Add("time", duration);
      // iTween calls this method by name on the oncompletetarget object, so renaming
      // earthquakeStopped would leave isShaking set and block every later shake.
      shakeHash.Add("oncomplete", "earthquakeStopped");
      shakeHash.Add("oncompletetarget", gameObject);
      iTween.ShakePosition(cameraFXBox, shakeHash);
    }
  }

  internal void LookAt(float cameraSpeed, Transform lookAt, GenericCallback callback) {
    if (!isLooking) {
      this.callback = callback;
      isLooking = true;
      this.cameraSpeed = cameraSpeed;
      Hashtable moveHash = new Hashtable();
      moveHash.Add("x", lookAt.position.x);
      moveHash.Add("z", lookAt.position.z);
      moveHash.Add("time", cameraSpeed);
      moveHash.Add("easetype", iTween.EaseType.easeOutQuint);
      moveHash.Add("oncomplete", "lookStopped");
      moveHash.Add("oncompletetarget", gameObject);
      iTween.MoveTo(cameraFXBox, moveHash);
    }
  }

  internal void lookBack(GenericCallback callback) {
    if (!isLooking) {
      this.callback = callback;
      isLooking = true;
      Hashtable moveHash = new Hashtable();
      moveHash.Add("x", cameraDolly.position.x);
      moveHash.Add("z", cameraDolly.position.z);
      moveHash.Add("time", cameraSpeed);
      moveHash.Add("easetype", iTween.EaseType.easeOutQuint);
      moveHash.Add("oncomplete", "lookStopped");
      moveHash.Add("oncompletetarget", gameObject);
      iTween.MoveTo(cameraFXBox, moveHash);
    }
  }
  #endregion

  #region iTween Callbacks
  internal void lookStopped() {
    isLooking = false;
    callback();
  }

  internal void earthquakeStopped() {
    isShaking = false;
  }
  #endregion

  internal void resetClarkCamera() {
    if (isLooking || isShaking) {
      isLooking = false;
      isShaking = false;
      iTween.Stop(cameraFXBox);
      iTween.Init(cameraFXBox);
    }
    cameraFXBox.transform.position = new Vector3(cameraDolly.position.x, cameraDolly.position.y, cameraDolly.position.z);
  }
}
