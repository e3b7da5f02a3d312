/*
 * Runs the tweened rotations of an enemy's turret and base through iTween and turns their
 * completion into plain callbacks. Each prepare method must be called before the matching rotate
 * method, because it stores the object to tween and the callback. Each rotate call fills a reused
 * Hashtable and names a completion method on this GameObject, which iTween calls when the tween is
 * done and which forwards to the stored callback. interruptProcedures cancels both tweens and all
 * coroutines on this helper.
 */
using UnityEngine;
using System.Collections;

    public class EnemyProceduresHelper : MonoBehaviour
    {
        GameObject tweenedObject;
        GameObject turret_move;
        iTween.EaseType turretRotationEase = iTween.EaseType.easeInOutElastic;
        GenericCallback turretCallback;
        /// <summary>
        /// Name of the method iTween calls on completion; it must match setTurretRotationDone.
        /// </summary>
        string turretRotationDone = "setTurretRotationDone";
        Hashtable turretRotationHT = new Hashtable();
        private const string baseRotationDone = "setBaseRotationDone";
        GameObject base_move;
        GenericCallback baseCallback;
        iTween.EaseType baseRotationEase = iTween.EaseType.easeInOutCubic;
        Hashtable baseRotationHT = new Hashtable();


        public void interruptProcedures()
        {
            if (base_move != null)
            {
                iTween.Stop(base_move);
                iTween.Init(base_move);
            }
            if (turret_move != null)
            {
                iTween.Stop(turret_move);
                iTween.Init(turret_move);
            }
            StopAllCoroutines();
        }


        public void prepareTurretProcedures(GameObject turret_move, GenericCallback turretCallback, iTween.EaseType easeType)
        {
            this.turret_move = turret_move;
            this.turretRotationEase = easeType;

            iTween.Init(turret_move);                        // to make sure that we can set rotation values while tween is parallel active
            this.turretCallback = turretCallback;
        }


        public void rotateTurret(float rotationAngle, float rotationSpeed)
        {
            // Clearing first lets the table be reused, since Hashtable.Add throws on a key that is
            // already present.
            turretRotationHT.Clear();

            // iTween's RotateBy takes the amount in full turns, so 90 degrees becomes 0.25.
            turretRotationHT.Add("y", rotationAngle / 360.0f);
            turretRotationHT.Add("time", rotationSpeed);
            turretRotationHT.Add("easetype", turretRotationEase);

            // Completion is routed back to this helper's GameObject, not to the tweened object.
            turretRotationHT.Add("oncomplete", turretRotationDone);
            turretRotationHT.Add("oncompletetarget", this.gameObject);

            iTween.RotateBy(turret_move, turretRotationHT);
        }

        void setTurretRotationDone()
        {
            // Requires prepareTurretProcedures to have set turretCallback.
            turretCallback();
        }


        public void prepareBaseProcedures(GameObject base_move, GenericCallback baseCallback)
        {
            this.base_move = base_move;
            iTween.Init(base_move);
            this.baseCallback = baseCallback;
        }


        public void rotateBase(float rotationAngle, float rotationSpeed)
        {
            baseRotationHT.Clear();

            // Same conversion to full turns as the turret: -90 degrees becomes -0.25.
            baseRotationHT.Add("y", rotationAngle / 360.0f);
            baseRotationHT.Add("time", rotationSpeed);
            baseRotationHT.Add("easetype", baseRotationEase);

            baseRotationHT.Add("oncomplete", baseRotationDone);
            baseRotationHT.Add("oncompletetarget", this.gameObject);

            iTween.RotateBy(base_move, baseRotationHT);
        }

        void setBaseRotationDone()
        {
            baseCallback();
        }
    }
