/*
 * Shared blackboard through which an enemy's sensor, turret, base, tactics, weapon and brain
 * components exchange state; each reads and writes these public fields during its heartbeat,
 * grouped here by topic.
 */
using UnityEngine;

    public class EnemyStrategicData
    {
        // Current mode
        public EnemyMode mode;

        // Sensor
        public bool targetVisible;
        public bool targetInRange;
        public bool targetOutRange;
        public bool targetAlertRange;
        public float targetAngle;   // angle between vertical direction of enemy and player [-180 - 180]
        /// <summary>
        /// Next slot to write in sensorTracePool.
        /// </summary>
        public int traceIndex;
        /// <summary>
        /// Ring size for sensorTracePool, which the sensor component allocates in its setUp.
        /// </summary>
        public int tracePoolSize = 10;
        public Vector3[] sensorTracePool;

        // Turret
        public bool turretReady;
        public GridDirection turretHeading;

        // Base
        public bool baseIsMoving;
        public bool baseIsRotating;
        public bool baseHitObstacle;
        public bool baseReady = true;
        public GridDirection baseMoveHeading = GridDirection.ZPositiv;
        public GridAxis baseAxis = GridAxis.ParallelZ;
        public float baseDestX;
        public float baseDestZ;
 
        // Tactics
        public float tacticalDestX;
        public float tacticalDestZ;
        public bool enemyBlocked;
        public bool enemyTrapped;
        public bool enemyLost;
        public bool clearTactics;
        public bool delayWaypoint;


        // Narrated
        public GridDirection narratedMoveIntention;
        public RotationDirection narratedTurretDirection;
        public bool narratedFire;

    }
