using UnityEngine;
using System.Collections;

/// <summary>
/// Component to solve lifetime itembox problems: saves position and rotation of box and manages box damage trigger.
/// </summary>
internal class ItemBoxStateSave : MonoBehaviour {
  #region Public Member
  internal Vector3 respawnPosition;
  internal Quaternion respawnRotation;
  #endregion
  #region Member & Init
  private Transform box_trans;
  private ItemBoxDamageTrigger damageControl;
  
  internal void Awake() {
    damageControl = GetComponent<ItemBoxDamageTrigger>();
    box_trans = transform;
    respawnPosition = transform.position; // for respawning after totem collapse
    respawnRotation = transform.rotation;
    // No per-frame callbacks are needed; respawn, activateTrigger and the save methods still work
    // when called on the disabled component.
    enabled = false;
  }
  #endregion

  #region Public Interaction
  /// <summary>
  /// Resets the damage trigger, puts the box back at its stored respawn pose, then plays the small
  /// jump.
  /// </summary>
  internal void respawn() {
    if (damageControl != null) {
      damageControl.resetTrigger(true);
      damageControl.setGrappled(false); // just in case we took over possesion of an item that is still grappled, restore
    }
    // Position and rotation come from the stored respawn pose, not the pose the box had when it
    // was lost.
    box_trans.position = respawnPosition;
    box_trans.rotation = respawnRotation;
    jump();
  }

  internal void activateTrigger(bool active) {
    if (damageControl != null) {
      damageControl.resetTrigger(active);
    }
  }
  #endregion

  #region Visuals
  private void jump() { // visual effect for despawning (also fooling the player of course)
    // Lifts the box by 0.01; timeJumpReverse lowers it by the same 0.01 after 0.7 s, so the net
    // offset is zero.
    box_trans.position = new Vector3(box_trans.position.x, box_trans.position.y + 0.01f, box_trans.position.z);
    StartCoroutine(timeJumpReverse());
  }

  internal IEnumerator timeJumpReverse() {
    yield return new WaitForSeconds(0.7f);
    box_trans.position = new Vector3(box_trans.position.x, box_trans.position.y - 0.01f, box_trans.position.z);
  }
  #endregion

  /// <summary>
  /// Call this after a carrier has moved the box, otherwise a later respawn returns it to the old
  /// spot.
  /// </summary>
  internal void updateRespawn() { // in case boxes are on a dynamic object and get moved
    respawnPosition = transform.position;
    respawnRotation = transform.rotation;
  }

  #region Data Interaction
  /// <summary>
  /// Saves the respawn pose, not the current transform. Every array must be longer than index. The
  /// quaternion is stored as x, y, z, w, the order restoreFromFileData reads it back in.
  /// </summary>
  internal void translateToFileData(LevelSaveData levelData, int index) {
    Vector3 pos = respawnPosition;
    Quaternion rot = respawnRotation;

    levelData.boxesXPositions[index] = pos.x;
    levelData.boxesYPositions[index] = pos.y;
    levelData.boxesZPositions[index] = pos.z;

    levelData.boxesXRotations[index] = rot.x;
    levelData.boxesYRotations[index] = rot.y;
    levelData.boxesZRotations[index] = rot.z;
    levelData.boxesWRotations[index] = rot.w;
  }

  internal void restoreFromFileData(LevelSaveData levelData, int index) {
    respawnPosition = new Vector3(levelData.boxesXPositions[index], levelData.boxesYPositions[index], levelData.boxesZPositions[index]);
    respawnRotation = new Quaternion(levelData.boxesXRotations[index], levelData.boxesYRotations[index], levelData.boxesZRotations[index], levelData.boxesWRotations[index]);
  }
  #endregion
}
