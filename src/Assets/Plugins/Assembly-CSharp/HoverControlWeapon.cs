/*
 * Beam weapon for Hoverbot and FatBoy enemies, firing by enabling their BeamEmitterControl and
 * stopping through deactivateBeam. setUp fetches the emitter from the concrete heart type, and the
 * weapon, turret and target transforms, before base.setUp, so the base reset can already stop the
 * beam. heartBeat replaces the base logic: besides switching the beam, it turns the weapon
 * transform per mode, matching the turret when narrated, sweeping on guard and tracking the target
 * when killing.
 */
using UnityEngine;


    public class HoverControlWeapon : EnemyPatternWeapon
    {
        BeamEmitterControl emitterControl;
        Transform turret_trans;
        Transform weapon_trans;
        Transform target_trans;

        public HoverControlWeapon()
        {
        }

        public override void setUp(EnemyPatternHeart heartControl)
        {
            // Casting by enemyType throws InvalidCastException if the heart's class does not match
            // its type.
            if (heartControl.enemyType == EnemyType.Hoverbot)
            {
                HoverControlHeart hHeart = (HoverControlHeart)heartControl;
                emitterControl = hHeart.emitterControl;
            }
            else if (heartControl.enemyType == EnemyType.FatBoy)
            {
                FattyControlHeart fHeart = (FattyControlHeart)heartControl;
                emitterControl = fHeart.emitterControl;
            }

            weapon_trans = heartControl.weapon_trans;
            target_trans = heartControl.clark_trans;
            turret_trans = heartControl.turret_trans;

            if (emitterControl == null)
            {
                // A missing emitter is only logged; setUp carries on.
                Debug.Log("Please attach BeamEmitterControl to Hoverbot!");
            }

            base.setUp(heartControl);
        }

        protected override void fireWeapon()
        {
            emitterControl.enabled = true;
            isFiring = true;
        }

        protected override void stopFiring()
        {
            emitterControl.deactivateBeam();
            isFiring = false;
        }

        public override void heartBeat()
        {
            switch (strategicData.mode)
            {
                case EnemyMode.Narrated:
                    // In narration the weapon simply copies the turret's rotation each beat.
                    weapon_trans.rotation = turret_trans.rotation;
                    if (!isFiring && strategicData.narratedFire)
                    {
                        fireWeapon();
                    }
                    else if (isFiring && !strategicData.narratedFire)
                    {
                        stopFiring();
                    }
                    break;

                case EnemyMode.Guard:
                    // On guard the weapon sweeps 40 degrees per second around y, scaled by frame
                    // time, and never fires.
                    weapon_trans.Rotate(0, 40 * Time.deltaTime, 0);
                    if (isFiring)
                    {
                        stopFiring();
                    }
                    break;

                case EnemyMode.Kill:
                    // Turns the weapon toward the target each beat through getRotationToTarget.
                    weapon_trans.rotation = NPCProcedures.getRotationToTarget(weapon_trans, target_trans.position, 12);
                    if (!isFiring && strategicData.targetInRange && strategicData.targetVisible)
                    {
                        fireWeapon();
                    }
                    else if (isFiring)
                    {
                        // Once firing, the beam stops when targetOutRange is false or the target
                        // is no longer visible.
                        if (!strategicData.targetOutRange || !strategicData.targetVisible)
                        {
                            stopFiring();
                        }
                    }
                    break;

                default:
                    if (isFiring)
                    {
                        stopFiring();
                    }
                    break;
            }
        }
    }
