/*
 * Fires the tank through the BeamEmitterControl taken from the heart. It leaves every decision to
 * the base weapon logic while the turret is ready, and stops any firing as soon as it is not.
 */
using UnityEngine;

internal class TankControlWeapon : EnemyPatternWeapon {

    private BeamEmitterControl emitterControl;

    public override void setUp(EnemyPatternHeart heartControl) {
        TankControlHeart tankControl = (TankControlHeart)heartControl;
        emitterControl = tankControl.emitterControl;
        if (emitterControl == null) {
            Debug.Log("Please attach BeamEmitterControl to Tank!");
        }

        base.setUp(heartControl);
    }

    protected override void fireWeapon() {
        // Firing enables the emitter component, while stopping goes through deactivateBeam.
        // isFiring mirrors both.
        emitterControl.enabled = true;
        isFiring = true;
    }

    protected override void stopFiring() {
        emitterControl.deactivateBeam();
        isFiring = false;
    }



    public override void heartBeat() {
        // When the turret is not ready, any active beam is stopped and the base heartbeat is
        // skipped.
        if ( ! strategicData.turretReady) {
            if (isFiring) {
                stopFiring();
            }
        }
        else {
            base.heartBeat();
        }
    }
}
