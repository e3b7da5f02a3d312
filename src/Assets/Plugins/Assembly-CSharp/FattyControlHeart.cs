/*
 * Heart for the FatBoy enemy whose Awake creates the hover beam weapon, finds the
 * BeamEmitterControl, and attaches sound and animation components before calling base.Awake.
 */
using UnityEngine;


    public class FattyControlHeart : EnemyPatternHeart
    {
        internal FattyManagerAnimation fattyAnimationManager;

        public FattyControlHeart()
        {
        }

        public override void Awake()
        {

            weaponControl = new HoverControlWeapon();
            emitterControl = this.GetComponent<BeamEmitterControl>();

            soundManager = this.gameObject.AddComponent<HoverManagerSound>();
            fattyAnimationManager = this.gameObject.AddComponent<FattyManagerAnimation>();
            animationManager = fattyAnimationManager;

            base.Awake();
        }

    }
