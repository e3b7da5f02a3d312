/*
 * Switches a weapon on and off each heartbeat from the shared strategic data: in Narrated mode it
 * follows narratedFire, in Kill mode it fires on the target, and in every other mode it stops.
 * fireWeapon and stopFiring are empty here, so subclasses do the actual firing and keep isFiring
 * in step. setUp reads the rangeShooter flag and resets the weapon unless a saved file is loading.
 */
using UnityEngine;


    public class EnemyPatternWeapon:IEnemyComponent
    {
        protected EnemyStrategicData strategicData;

        /// <summary>
        /// Range shooters fire whenever the target is in range, whether or not it is visible.
        /// </summary>
        bool rangeShooter;


        protected bool isFiring;

        public EnemyPatternWeapon()
        {
        }

        public virtual void setUp(EnemyPatternHeart heartControl)
        {
            strategicData = heartControl.strategicData;
            rangeShooter = heartControl.rangeShooter;

            if (!Common.savedFileLoad)
            {
                initialze();

            }
        }

        protected virtual void initialze()
        {

            // isFiring is cleared here even if the stopFiring override leaves it set.
            if (isFiring)
            {
                stopFiring();
                isFiring = false;
            }
        }


        public virtual void restoreSavedState (EnemySaveData saveData)
        {
            initialze();
        }

        public virtual void saveCurrentState(EnemySaveData saveData)
        {

        }


        protected virtual void fireWeapon()
        {
        }

        protected virtual void stopFiring()
        {
        }

        public virtual void heartBeat()
        {


            switch (strategicData.mode)
            {
                case EnemyMode.Narrated:
                    // Each branch acts only on a change, starting or stopping fire once and
                    // otherwise leaving the weapon alone.
                    if (!isFiring && strategicData.narratedFire)
                    {
                        fireWeapon();
                    }
                    else if (isFiring && !strategicData.narratedFire)
                    {
                        stopFiring();
                    }
                    break;

                case EnemyMode.Kill:
                    if (rangeShooter)
                    {
                        if (!isFiring && strategicData.targetInRange)
                        {
                            fireWeapon();
                        }
                        else if (isFiring && !strategicData.targetInRange)
                        {
                            stopFiring();
                        }
                    }
                    else
                    {
                        // Other shooters need the target both in range and visible, and stop as
                        // soon as either is lost.
                        if (!isFiring && strategicData.targetInRange && strategicData.targetVisible)
                        {
                            fireWeapon();
                        }
                        else if (isFiring)
                        {
                            if (!strategicData.targetInRange || !strategicData.targetVisible) {
                                stopFiring();
                            }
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
