using UnityEngine;
using System.Collections;

/// <summary>
/// Component for calling iTween camera tweening from enviromntal events.
/// </summary>
public class CameraEarthquake : MonoBehaviour {
  #region Static Member
  // get inspector reference
  /// <summary>
  /// CameraCallBack component for iTween calls
  /// </summary>
  public GameObject cameraFXBox;
  #endregion

  #region Init
  /// <summary>
  /// Has no completion callback, so it leaves CameraSmoothRotate's shake flag untouched and can
  /// overlap its shakes.
  /// </summary>
  public void EarthquakeShake(float duration, Vector3 amount) {
    Hashtable shakeHash = new Hashtable();
    shakeHash.Add("amount", amount);
    shakeHash.Add("time", duration);
    iTween.ShakePosition(cameraFXBox, shakeHash);
  }
  #endregion
}
