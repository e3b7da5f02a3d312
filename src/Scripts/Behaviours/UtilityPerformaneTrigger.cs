/*
 * Switches a set of behaviours on or off according to the side through which a layer-11 collider
 * leaves this trigger, and can mark a linked trigger as completed. Live flags (zoneEntered,
 * completed, collider state) are separate from a stored snapshot: updateRespawnSetup copies live
 * into stored, respawn copies stored back into live and reapplies behaviour state, and
 * translateToFileData/restoreFromFileData move only the stored values to and from LevelSaveData at
 * a given index. To apply loaded data, restoreFromFileData has to be followed by respawn. On
 * respawn a primaryTrigger is consulted so a zone it has entered is not switched off here.
 */
using UnityEngine;

internal class UtilityPerformanceTrigger : MonoBehaviour, SwitchRespawnInterface
{
    public MonoBehaviour[] temporaryBehaviours;
    public bool activateBehaviours = true;


    public UtilityPerformanceTrigger triggerCompleted;
    public GridDirection performanceZoneEntryDirection = GridDirection.ZPositiv;
    public UtilityPerformanceTrigger primaryTrigger;
    /// <summary>
    /// Cached in Awake. With zero behaviours, every enable/disable branch is skipped and
    /// zoneEntered is never changed by exits.
    /// </summary>
    private int behaviorCount;
    /// <summary>
    /// Read once in Awake, so the side tests in OnTriggerExit use the position from that moment
    /// even if the object moves later.
    /// </summary>
    private Vector3 triggerPosition;
    /// <summary>
    /// storedActive starts true, so a respawn before any updateRespawnSetup re-enables the
    /// collider.
    /// </summary>
    private bool zoneEntered = false, completed = false,storedActive = true, storedZoneEntered, storedCompleted;

    internal void Awake()
    {
        behaviorCount = temporaryBehaviours.Length;
        triggerPosition = this.transform.position;
    }


    public void respawn()
    {
        this.zoneEntered = this.storedZoneEntered;
        this.completed = this.storedCompleted;
        this.collider.enabled = this.storedActive;

        // Not entered: behaviours go to their "outside" state, unless a primaryTrigger exists
        // whose zone is entered, in which case they are left alone. Entered but not completed:
        // "inside" state. Entered and completed: behaviours are left alone here.
        if (zoneEntered == false && this.behaviorCount > 0)
        {
            if (primaryTrigger == null)
                this.adjustBehaviourActivity(false);
            else
                if (primaryTrigger.getZoneEntered() == false)
                    this.adjustBehaviourActivity(false);
        }

        else if (zoneEntered && completed == false && this.behaviorCount > 0)
        {
            adjustBehaviourActivity(true);
        }
    }

    public void updateRespawnSetup()
    {
        this.storedZoneEntered = this.zoneEntered;
        this.storedActive = this.collider.enabled;
        this.storedCompleted = this.completed;
    }

    /// <summary>
    /// Only the snapshot is written, so changes since the last updateRespawnSetup are not saved.
    /// The three arrays must have an entry at index.
    /// </summary>
    public void translateToFileData(LevelSaveData levelData, int index)
    {
        levelData.performanceZonesEntered[index] = this.storedZoneEntered;
        levelData.performanceZonesComplete[index] = this.storedCompleted;
        levelData.performanceTriggersActive[index] = this.storedActive;
    }

    /// <summary>
    /// Fills only the snapshot; nothing changes in the scene until respawn runs.
    /// </summary>
    public void restoreFromFileData(LevelSaveData levelData, int index)
    {
        this.storedZoneEntered = levelData.performanceZonesEntered[index];
        this.storedCompleted = levelData.performanceZonesComplete[index];
        this.storedActive = levelData.performanceTriggersActive[index];
    }

    public void activateTrigger(bool triggerActive)
    {
        this.collider.enabled = triggerActive;
    }

    /// <summary>
    /// Also disables the collider, so no further exits are reported to this trigger.
    /// </summary>
    internal void setCompleted()
    {
        if (this.behaviorCount > 0)
            adjustBehaviourActivity(false);

        this.completed = true;
        this.collider.enabled = false;
    }

    internal bool getZoneEntered()
    {
        return zoneEntered;
    }


    /// <summary>
    /// Inside sets enabled = activateBehaviours and outside sets the inverse. With
    /// activateBehaviours false, entering the zone turns the behaviours off and leaving it turns
    /// them on.
    /// </summary>
    private void adjustBehaviourActivity(bool zoneIn)
    {
        if (zoneIn)
        {
            foreach (MonoBehaviour temporary in temporaryBehaviours)
                temporary.enabled = activateBehaviours;
        }

        else
        {
            foreach (MonoBehaviour temporary in temporaryBehaviours)
                temporary.enabled = !activateBehaviours;
        }
    }

    internal void OnTriggerExit(Collider leavingCollider)
    {
        // Only objects on layer 11 count.
        if (leavingCollider.gameObject.layer == 11)
        {
            bool zoneConditions = false;
            // Example: ZPositiv with the trigger at z = 10; leaving at z = 12 counts as entering,
            // and leaving at z = 8 counts as leaving. Exactly z = 10 counts as leaving. A
            // direction missing from this switch leaves zoneConditions false.
            switch (performanceZoneEntryDirection)
            {
                case GridDirection.XPositiv:
                    if (leavingCollider.transform.position.x > triggerPosition.x)
                        zoneConditions = true;
                    break;
                case GridDirection.ZPositiv:
                    if (leavingCollider.transform.position.z > triggerPosition.z)
                        zoneConditions = true;
                    break;
                case GridDirection.XNegativ:
                    if (leavingCollider.transform.position.x < triggerPosition.x)
                        zoneConditions = true;
                    break;
                case GridDirection.ZNegativ:
                    if (leavingCollider.transform.position.z < triggerPosition.z)
                        zoneConditions = true;
                    break;
            }

            if (this.behaviorCount > 0 && zoneConditions)
            {
                this.adjustBehaviourActivity(true);
                this.zoneEntered = true;
            }
            else if (this.behaviorCount > 0 && zoneConditions == false)
            {
                this.adjustBehaviourActivity(false);
                this.zoneEntered = false;
            }

            // Runs on every layer-11 exit, whichever side it happens on.
            if (this.triggerCompleted != null)
                this.triggerCompleted.setCompleted();
        }

    }
}
