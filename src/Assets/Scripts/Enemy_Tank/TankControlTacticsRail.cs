/*
 * Keeps the tank on a straight rail along one grid axis. It sets the tactical destination to the
 * rail point level with the target: the target's coordinate along the rail and the tank's own
 * coordinate across it. The destination is refreshed on the first of every seven beats, and at
 * once whenever the base reports ready.
 */
using UnityEngine;

internal class TankControlTacticsRail : EnemyPatternTactics {
    private const int frameCycleEnd = 6;
    private Transform target_trans;

    private GridAxis railAxis;

    private int frameCount;



    public override void setUp(EnemyPatternHeart heartControl) {
        base.setUp(heartControl);
        target_trans = heartControl.clark_trans;

        railAxis = strategicData.baseAxis;

        initialize();
    }

    public override void restoreSavedState(EnemySaveData saveData) {
        frameCount = 0;

        base.restoreSavedState(saveData);
    }



    /// <summary>
    /// For ParallelX, target (5,·,9) and tank (1,·,3) give (5,3); the Vector2 y component carries
    /// the z value. Any other axis gives (0,0).
    /// </summary>
    private Vector2 findDestination(Vector3 targetPos, Vector3 enemyPos) {

        switch (railAxis) {
            case GridAxis.ParallelX:
                return new Vector3(targetPos.x, enemyPos.z);

            case GridAxis.ParallelZ:
                return new Vector3(enemyPos.x, targetPos.z);

            default:
                return Vector3.zero;
        }
    }


    public override void heartBeat() {

        // A ready base restarts the cycle, so a fresh destination is computed this beat.
        if (strategicData.baseReady) {
            frameCount = 0;
        }

        if (frameCount == 0) {

            Vector2 newDestination = findDestination(target_trans.position, figure_trans.position);
            strategicData.tacticalDestX = newDestination.x;
            strategicData.tacticalDestZ = newDestination.y;

        }


        frameCount++;
        // frameCount runs 0 through 6 and then wraps, so the destination is recomputed on one beat
        // in seven.
        if (frameCount > frameCycleEnd) {
            frameCount = 0;
        }

    }
}
