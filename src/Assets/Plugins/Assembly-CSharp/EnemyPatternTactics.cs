/*
 * Tactics component skeleton that binds the shared strategic data and the figure transform in
 * setUp and does nothing per heartbeat. Its reset puts the enemy in Wait mode with its tactical
 * destination on its current position and clears the blocked, trapped, lost, clear-tactics and
 * delay-waypoint flags; within this class that reset runs only from restoreSavedState.
 */
using UnityEngine;

    public class EnemyPatternTactics : IEnemyComponent
    {
        protected EnemyStrategicData strategicData;
        protected Transform figure_trans;
        protected TacticalMode currentTacticalMode;

        public EnemyPatternTactics()
        {
        }


        public virtual void setUp(EnemyPatternHeart heartControl)
        {
            strategicData = heartControl.strategicData;
            figure_trans = heartControl.figure_trans;
   
        }
        protected virtual void initialize()
        {
            currentTacticalMode = TacticalMode.Wait;
            strategicData.tacticalDestX = figure_trans.position.x;
            strategicData.tacticalDestZ = figure_trans.position.z;

            strategicData.enemyBlocked = false;
            strategicData.enemyTrapped = false;
            strategicData.enemyLost = false;

            strategicData.clearTactics = false;
            strategicData.delayWaypoint = false;
    
        }

        public virtual void restoreSavedState(EnemySaveData saveData)
        {
            initialize();
        }

        public virtual void saveCurrentState(EnemySaveData saveData)
        {

        }

        public virtual void heartBeat()
        {
           
        }

    }
