/*
 * Samples the target's position each heartbeat against the sensor transform, publishes range and
 * line-of-sight flags into the shared EnemyStrategicData, and records the target's positions in a
 * ring buffer of trace points. setUp must run first: it binds the turret and target transforms,
 * allocates the trace pool at tracePoolSize, and resets the flags unless a saved file is being
 * loaded. heartBeat then refreshes the flags and stores a trace point when the infrared sensor is
 * on or the target is seen. No sensor state is written on save, so a restore simply clears
 * everything.
 */
using UnityEngine;

    // Holds range sensors, and gives values back via strategicData
    public class EnemyPatternSensors : IEnemyComponent
    {
        protected EnemyStrategicData strategicData;
        protected Transform sensor_trans;
        protected Transform target_trans;
        protected float sensorAngle;
        protected float sensorRange;
        /// <summary>
        /// With an infrared sensor, trace points are recorded even when the target is not visible.
        /// </summary>
        protected bool infraredSensor = true;
        protected bool debug;
        protected LineRenderer sensorLine;
        protected Transform tracePointer_trans;

        public EnemyPatternSensors(float sensorAngle, float sensorRange, bool infraredSensor)
        {
            this.sensorAngle = sensorAngle;
            this.sensorRange = sensorRange;
            this.infraredSensor = infraredSensor;
        }

        public virtual void setUp(EnemyPatternHeart heartControl)
        {
            strategicData = heartControl.strategicData;
            sensor_trans = heartControl.turret_trans;
            target_trans = heartControl.clark_trans;

            // The pool is reallocated on every setUp, so earlier traces are dropped even when
            // initialize is skipped for a saved-file load.
            strategicData.sensorTracePool = new Vector3[strategicData.tracePoolSize];

            if (debug)
            {
                sensorLine = sensor_trans.gameObject.AddComponent<LineRenderer>();
                sensorLine.SetVertexCount(2);
                sensorLine.SetWidth(0.1f, 0.1f);
                sensorLine.enabled = false;
            }

            if (!Common.savedFileLoad)
            {
                initialize();
            }
        }

        protected virtual void initialize()
        {
            strategicData.targetInRange = false;
            strategicData.targetOutRange = false;
            strategicData.targetAlertRange = false;
            strategicData.targetVisible = false;
            strategicData.targetAngle = 0;

            for (int i = 0; i < strategicData.tracePoolSize; i++)
            {
                // Unused slots get y -100, while stored points always get y 0, so a filled slot
                // can be told apart by its y value.
                strategicData.sensorTracePool[i] = new Vector3(0, -100, 0);
            }
        }

        public virtual void restoreSavedState(EnemySaveData saveData)
        {
            initialize();
        }

        public virtual void saveCurrentState(EnemySaveData saveData)
        {

        }

        protected virtual bool storeTracePoint()
        {
            // Only positions whose x and z are both exact multiples of 5 are recorded: (10, y, 15)
            // qualifies, (10.2, y, 15) does not.
            if (target_trans.position.x%5 == 0)
            {

                if (target_trans.position.z%5 == 0)
                {

                    int lastIndex = strategicData.traceIndex - 1;
                    // The slot before index 0 wraps to the last one, e.g. traceIndex 0 with a pool
                    // of 10 checks slot 9.
                    if (lastIndex < 0) lastIndex = strategicData.tracePoolSize - 1;

                    // A repeat of the last stored x and z is skipped, so a target standing still
                    // fills no extra slots.
                    if (strategicData.sensorTracePool[lastIndex].x == target_trans.position.x)
                        if (strategicData.sensorTracePool[lastIndex].z == target_trans.position.z) return false;

                    strategicData.sensorTracePool[strategicData.traceIndex].x = target_trans.position.x;
                    strategicData.sensorTracePool[strategicData.traceIndex].z = target_trans.position.z;
                    strategicData.sensorTracePool[strategicData.traceIndex].y = 0;

                    // traceIndex always points at the next slot to write; after slot 9 of 10 it
                    // wraps to 0 and the oldest point is overwritten.
                    strategicData.traceIndex++;
                    if (strategicData.traceIndex == strategicData.tracePoolSize)
                    {
                        strategicData.traceIndex = 0;
                    }

                    return true;
                }
            }

            return false;
        }


        public virtual void heartBeat()
        {
            strategicData.targetInRange = NPCProcedures.checkTargetRange(target_trans.position, sensor_trans.position, sensorRange, strategicData);
            strategicData.targetVisible = NPCProcedures.checkEyeContact(target_trans.position, sensor_trans, sensorAngle, 0.2f, strategicData);

            if (infraredSensor || strategicData.targetVisible)
            {
                storeTracePoint();
            }


            if (debug)
            {

                // Debug line width shows sensor state: 0.5 when seen and in range, 0.3 when only
                // seen, 0.1 otherwise.
                if (strategicData.targetVisible && strategicData.targetInRange)
                {
                    sensorLine.SetWidth(0.5f, 0.5f);
                }
                else if (strategicData.targetVisible)
                {
                    sensorLine.SetWidth(0.3f, 0.3f);
                }
                else
                {
                    sensorLine.SetWidth(0.1f, 0.1f);
                }
                sensorLine.SetPosition(0, sensor_trans.position);
                sensorLine.SetPosition(1, target_trans.position);
                sensorLine.enabled = true;
            }
        }

    }
