/*
 * Drives a tank enemy's base on the grid, where it can only travel along the axis it faces. When a
 * move is wanted on the other axis, adjustMovement stops the engine and starts a 90 degree tweened
 * turn through EnemyProceduresHelper; setBaseReady, the tween's callback, clears isRotating when
 * the turn ends. On the matching axis the tank moves forward or backward with a speed that grows
 * from engine ignition up to maxMoveSpeed, driving the chain animation at the same signed speed.
 * setUp binds the tank's base transform and reads its starting heading; the heading is saved and
 * restored with the enemy, and its axis is published each beat.
 */
using UnityEngine;

    public class TankControlBase : EnemyPatternBaseEngine
    {

        /// <summary>
        /// Passed as the tween's time, so larger values make base turns slower.
        /// </summary>
        float baseRotationSpeed;
        TankManagerAnimation animationManager;

        Transform base_trans;
        /// <summary>
        /// Changes when a turn starts, before its tween has finished.
        /// </summary>
        GridDirection baseHeading;
        GridAxis headingAxis = GridAxis.ParallelZ;
        GridAxis moveAxis;


		public TankControlBase(float acceleration, float maxMoveSpeed, float baseRotationSpeed,
			float patrolAcceleration, float patrolMoveSpeed, float baseReactionLag)
            : base(acceleration, maxMoveSpeed, patrolAcceleration, patrolMoveSpeed, baseReactionLag)
        {
            this.baseRotationSpeed = baseRotationSpeed;
        }

        public override void setUp(EnemyPatternHeart heartControl)
        {
            // Runs first; the code below uses the inherited helper and strategicData fields.
            base.setUp(heartControl);

            // Both casts throw if the heart is not a TankControlHeart or its animation manager is
            // not a TankManagerAnimation.
            TankControlHeart tankHeart = (TankControlHeart)heartControl;
            animationManager = (TankManagerAnimation)heartControl.animationManager;

            base_trans = tankHeart.base_trans;
            helper.prepareBaseProcedures(base_trans.gameObject, setBaseReady);

            // The starting heading is derived from the base transform's yaw through
            // getDirectionFromAngle.
            baseHeading = NPCProcedures.getDirectionFromAngle(base_trans.rotation.eulerAngles.y);
            headingAxis = NPCProcedures.convertDirectionToAxis(baseHeading);

            strategicData.baseAxis = headingAxis;
            layerCollision = Common.layerEnemyMoveCollision;

            if (!Common.savedFileLoad || forceInit)
            {
                initialize();
            }

        }

        protected override void initialize()
        {
            isRotating = false;
            headingAxis = NPCProcedures.convertDirectionToAxis(baseHeading);
            strategicData.baseMoveHeading = baseHeading;
            strategicData.baseAxis = headingAxis;
            strategicData.baseIsRotating = false;

            // base.initialize runs last, after the tank's heading and axis are published.
            base.initialize();
        }


        public override void restoreSavedState(EnemySaveData saveData)
        {
            baseHeading = saveData.baseRespwanHeading;
            // The transform is set directly with no tween, before the base restore runs.
            base_trans.rotation = NPCProcedures.getRotationFromDirection(baseHeading);
            
            base.restoreSavedState(saveData);
        }

        public override void saveCurrentState(EnemySaveData saveData)
        {
            saveData.baseRespwanHeading = baseHeading;
            base.saveCurrentState(saveData);
        }



        // Baserotation done (Callback method)
        public void setBaseReady()
        {
            // Called by the helper when the base tween completes.
            isRotating = false;
        }


        protected override void stopEngine()
        {
            animationManager.stopChainAnimation();
            base.stopEngine();
        }

        // Called in heartbeat MOVING
        protected override void adjustMovement(GridDirection moveIntention)
        {
            // Character is moving: make sure that it is on the right axis
            moveAxis = NPCProcedures.convertDirectionToAxis(moveIntention);
            headingAxis = NPCProcedures.convertDirectionToAxis(baseHeading);
            // Example: moving ZPositiv while facing XPositiv gives different axes, so the tank
            // stops and turns instead of moving; moving ZNegativ while facing ZPositiv shares the
            // axis and is driven backward.
            if (moveAxis != headingAxis)
            {
                stopEngine();
                setGridHeading(moveIntention, baseHeading);
            }
            else
            {
                base.adjustMovement(moveIntention);
            }
        }

        private void setGridHeading(GridDirection moveDirection, GridDirection baseDirection)
        {
            isRotating = true;
            // The new heading is stored now, so the next adjustMovement sees matching axes even
            // while the turn is still animating.
            baseHeading = moveDirection;
            float angle = 0;

            // Each case turns 90 degrees one way or the other, e.g. to ZPositiv from XPositiv is
            // -90 and from XNegativ is +90; a pair on the same axis leaves angle 0.
            switch (moveDirection)
            {
                case GridDirection.ZPositiv:
                    switch (baseDirection)
                    {
                        case GridDirection.XPositiv:
                            angle = -90.0f;
                            break;
                        case GridDirection.XNegativ:
                            angle = 90;
                            break;
                    }
                    break;

                case GridDirection.XPositiv:
                    switch (baseDirection)
                    {
                        case GridDirection.ZNegativ:
                            angle = -90;
                            break;
                        case GridDirection.ZPositiv:
                            angle = 90;
                            break;
                    }
                    break;

                case GridDirection.ZNegativ:
                    switch (baseDirection)
                    {
                        case GridDirection.XNegativ:
                            angle = -90;
                            break;
                        case GridDirection.XPositiv:
                            angle = 90;
                            break;
                    }
                    break;

                case GridDirection.XNegativ:
                    switch (baseDirection)
                    {
                        case GridDirection.ZPositiv:
                            angle = -90;
                            break;
                        case GridDirection.ZNegativ:
                            angle = 90;
                            break;
                    }
                    break;
            }

            // +90 plays the chain turn clockwise, any other angle counterclockwise.
            if (angle == 90)
            {
                animationManager.setChainAnimationTurn(RotationDirection.Clock);
            }
            else
            {
                animationManager.setChainAnimationTurn(RotationDirection.Counterclock);
            }
            this.helper.rotateBase(angle, baseRotationSpeed);

        }


        protected override void translateBasePosition(GridDirection moveDirection)
        {
            // Move with given speed for this frame, in the direction the character is 
            // looking. Can go sidewards if the enemy is moving backward

            // Calculate new speed:

            float calculatedSpeed = acceleration * (Time.time - engineIgnitionTime);
            // Speed ramps linearly from ignition: with acceleration 2 it is 1.0 after 0.5 seconds
            // and, with maxMoveSpeed 3, is held at 3 from 1.5 seconds on.
            if (calculatedSpeed > maxMoveSpeed) calculatedSpeed = maxMoveSpeed;
            // When the move runs against the heading, i.e. backward, the chain animation gets the
            // negative speed.
            if (baseHeading == moveDirection) {
                animationManager.setChainAnimationSpeed(calculatedSpeed);
            } else {
                animationManager.setChainAnimationSpeed(-calculatedSpeed);
            } 

            // moveOnGrid returns true once the figure reaches dest, and setGridArrival then ends
            // the move.
            bool arrived = NPCProcedures.moveOnGrid(moveDirection, dest, calculatedSpeed, figure_trans);

            if (arrived)
            {
                setGridArrival();
            }
        }

        public override void heartBeat()
        {
            base.heartBeat();
            // Published after the base beat, so this heading axis is the value other components
            // read.
            strategicData.baseAxis = headingAxis;

        }



    }
