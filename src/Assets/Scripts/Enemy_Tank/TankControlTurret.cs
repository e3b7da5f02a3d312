/*
 * Tank turret that loosens its aiming tolerance when it points across the rail and starts or stops
 * the head animation according to the enemy mode. It does nothing while the turret is not ready.
 */
using UnityEngine;

public class TankControlTurret : EnemyPatternTurret {

    private TankManagerAnimation animationManager;

    public TankControlTurret(float turretRotationSpeed) :
	    base(turretRotationSpeed) {
    }

    public override void setUp(EnemyPatternHeart heartControl) {
        // The cast requires the heart's animationManager to be a TankManagerAnimation, as
        // TankControlHeart.Awake sets it. It is done before base.setUp runs.
        animationManager = (TankManagerAnimation)heartControl.animationManager;
        base.setUp(heartControl);
    }

    protected override void aimHeading() {

        // range becomes true when the turret heading is perpendicular to the rail: a Z heading on
        // a ParallelX rail, or an X heading on a ParallelZ rail.
        bool range = false;

        switch (strategicData.baseAxis) {
            case GridAxis.ParallelX:

                if (turretHeading == GridDirection.ZPositiv | turretHeading == GridDirection.ZNegativ) {
                    range = true;
                }

                break;

            case GridAxis.ParallelZ:

                if (turretHeading == GridDirection.XPositiv | turretHeading == GridDirection.XNegativ) {
                    range = true;
                }

                break;
        }


        // The tolerance is 5 degrees along the rail and 85 across it. It is set before
        // base.aimHeading runs on every call.
        borderAngle = 5;

        if (range) {
            borderAngle = 85;
        }

        base.aimHeading();
    }

    public override void heartBeat() {
        if (strategicData.turretReady) {


            // Kill aims and asks the head to stop. Randomly, Patrol and Guard start the head
            // animation. Search only aims, Narrated only narrates, and Guard never turns the
            // turret. Repeated start calls are harmless because the animation manager ignores them
            // while a cycle is running.
            switch (strategicData.mode) {
                case EnemyMode.Narrated:
                    narrateHeading();
                break;

                case EnemyMode.Kill:
                    aimHeading();

                    animationManager.stopHeadAnimation();
                    break;

                case EnemyMode.Search:
                    aimHeading();
		            break;

                case EnemyMode.Randomly:
                    aimHeading();
                    animationManager.startHeadAnimation();
		            break;


                case EnemyMode.Patrol:                
                    alignHeading();                 
                    animationManager.startHeadAnimation();
		            break;


                case EnemyMode.Guard:
                    animationManager.startHeadAnimation();

		            break;
            }
        }
    }
}
