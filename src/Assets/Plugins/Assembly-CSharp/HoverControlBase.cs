/*
 * Hover base engine that uses the flying-enemy collision layer and resets its state in setUp
 * unless a saved file is being loaded.
 */
using UnityEngine;

    public class HoverControlBase : EnemyPatternBaseEngine
    {
        public HoverControlBase(float acceleration, float maxMoveSpeed,
            float patrolAcceleration, float patrolMoveSpeed, float baseReactionLag)
            : base(acceleration, maxMoveSpeed, patrolAcceleration, patrolMoveSpeed, baseReactionLag)
        {
        }


        public override void setUp(EnemyPatternHeart heartControl)
        {
            base.setUp(heartControl);
            // Assigned after base.setUp, so this layer is the one in effect.
            layerCollision = Common.layerEnemyFlyingCollision;

            if (!Common.savedFileLoad)
            {
                initialize();
            }

        }
    }
