/*
 * Heart for the Hoverbot whose Awake builds the hover base, turret and weapon from the heart's
 * tuning fields, finds the beam emitter, and adds sound and animation components. base.Awake is
 * called last, so all of these exist when it runs.
 */
using UnityEngine;


    public class HoverControlHeart : EnemyPatternHeart
    {
        internal HoverManagerAnimation hoverAnimationManager;
        // Specific settings
        public float baseReactionLag = 0.2f; // arrive-able between cell arrival and set Idle, for correction of idle position

        public HoverControlHeart()
        {
        }

        public override void Awake()
        {
            baseControl = new HoverControlBase(acceleration, maxMoveSpeed, patrolAcceleration, patrolMoveSpeed, baseReactionLag);

            turretControl = new HoverControlTurret(turretRotationSpeed);
            weaponControl = new HoverControlWeapon();

            emitterControl = this.GetComponent<BeamEmitterControl>();

            soundManager = this.gameObject.AddComponent<HoverManagerSound>();
            hoverAnimationManager = this.gameObject.AddComponent<HoverManagerAnimation>();
            animationManager = hoverAnimationManager;


            base.Awake();
        }
    }
