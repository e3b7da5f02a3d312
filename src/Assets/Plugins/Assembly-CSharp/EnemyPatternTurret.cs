/*
 * Turns the enemy's turret between grid headings, driven by the shared strategic data: aiming at
 * the target, following a narrated direction, or lining up with the base's move heading. setUp
 * hands the turret object to EnemyProceduresHelper, which tweens each rotation and calls
 * setTurretReady when it finishes; turretReady stays false in between so callers can wait for it.
 * The logical turretHeading changes as soon as a rotation starts, and that value is what gets
 * saved and restored. Subclasses choose which heading routine runs in heartBeat.
 */
using UnityEngine;
    public class EnemyPatternTurret : IEnemyComponent
    {

        protected EnemyProceduresHelper helper;
        protected EnemyStrategicData strategicData;
		protected Transform turret_trans;
        protected float rotationSpeed;
        protected EnemyType enemyType;

        /// <summary>
        /// Logical grid heading, updated when a rotation starts rather than when its tween ends.
        /// </summary>
        protected GridDirection turretHeading;
		protected GenericCallback narrativeCallback;

        protected int borderAngle = 5;    // heading this far from perpendicular will not be adjusted

        public EnemyPatternTurret(float turretRotationSpeed)
        {
            this.rotationSpeed = turretRotationSpeed;
        }

        public virtual void setUp(EnemyPatternHeart heartControl)
        {
            helper = heartControl.proceduresHelper;
            strategicData = heartControl.strategicData;
            turret_trans = heartControl.turret_trans;
            enemyType = heartControl.enemyType;

            // Hoverbot turret easing:
			iTween.EaseType easeType = iTween.EaseType.easeInOutElastic;
            if (heartControl.enemyType == EnemyType.Hoverbot)
            {
                easeType = iTween.EaseType.easeInOutExpo;
            }

            // setTurretReady is registered as the completion callback, so each finished tween
            // marks the turret ready again.
            helper.prepareTurretProcedures(turret_trans.gameObject, setTurretReady, easeType);
            turretHeading = NPCProcedures.getDirectionFromAngle(turret_trans.rotation.eulerAngles.y);

            // forceInit resets the published turret state even during a saved-file load.
            if (!Common.savedFileLoad || heartControl.forceInit)
            {
                initialize();
            }
        }

        protected virtual void initialize()
        {
            strategicData.turretReady = true;
            strategicData.turretHeading = turretHeading;
        }

        public virtual void restoreSavedState(EnemySaveData saveData)
        {
            turretHeading = saveData.turretRespawnHeading;
            // Snaps the transform to the saved heading with no tween, so the turret matches the
            // heading that initialize then publishes.
            turret_trans.rotation = NPCProcedures.getRotationFromDirection(turretHeading);
            initialize();
        }

        public virtual void saveCurrentState(EnemySaveData saveData)
        {
            saveData.turretRespawnHeading = turretHeading;
        }

        public virtual void setNarrativeCallback(GenericCallback callback)
        {
            // The first callback is kept; a new one is accepted only after clearNarrativeCallback.
            if (narrativeCallback == null)
            {
                narrativeCallback = callback;
            }
        }

        public virtual void clearNarrativeCallback()
        {
            narrativeCallback = null;
        }

        public virtual void setTurretReady()
        {
            strategicData.turretReady = true;
        }

        protected virtual void aimHeading()
        {
            float angleNeeded = strategicData.targetAngle;
            float adjustAngle = NPCProcedures.getQuadrantAdjustAngle(angleNeeded, borderAngle);
            // A zero result from getQuadrantAdjustAngle starts no rotation, so the turret keeps
            // its heading and stays ready.
            if (adjustAngle != 0)
            {
                this.rotateTurret(adjustAngle, getRotationSpeed(adjustAngle));
            }
        }

        protected virtual void narrateHeading()
        {
            float angleNeeded = NPCProcedures.getAngleFromRotationDirection(strategicData.narratedTurretDirection);

            if (angleNeeded != 0)
            {
                this.rotateTurret(angleNeeded, getRotationSpeed(angleNeeded));
            }
        }

        protected virtual void alignHeading()
        {
            // Runs only when the turret heading differs from the base's move heading.
            if (this.turretHeading != strategicData.baseMoveHeading)
            {
                float angleNeeded = NPCProcedures.getAngleToAlign(this.turretHeading, strategicData.baseMoveHeading);
                if (angleNeeded != 0)
                {
                    this.rotateTurret(angleNeeded, getRotationSpeed(angleNeeded));
                }
            }
        }


        // Routine to start the turret rotation.
        protected virtual void rotateTurret(float rotationAngle, float speed)
        {
            turretHeading = NPCProcedures.getHeadingAfterRotation(turretHeading, rotationAngle);
            // Cleared here and set again by setTurretReady when the helper's tween completes.
            strategicData.turretReady = false;
            strategicData.turretHeading = turretHeading;

            // The narrative callback fires only in Narrated mode, and before the tween starts.
            if (strategicData.mode == EnemyMode.Narrated && narrativeCallback != null)
            {
                narrativeCallback();
            }

            helper.rotateTurret(rotationAngle, speed);
        }

        protected float getRotationSpeed (float rotationAngle)
        {
            // The value becomes the tween's time in seconds, so doubling it makes large Hoverbot
            // turns take longer: with rotationSpeed 0.5 a 180 degree turn gets 1.0, a 90 degree
            // turn keeps 0.5.
            if (enemyType == EnemyType.Hoverbot && Mathf.Abs(rotationAngle) > 100.0f)
            {
                return rotationSpeed * 2;
            }
            else
            {
                return rotationSpeed;
            }
        }

        /// <summary>
        /// The base turret does nothing per beat; subclasses pick a heading routine here.
        /// </summary>
        public virtual void heartBeat()
        {
        }
    }
