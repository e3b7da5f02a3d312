using UnityEngine;


    /// <summary>
    /// Tank brain that adds talking: setTalking(true) enters Narrated mode with the Talk behaviour,
    /// starts the head animation and holds turret and movement still, while setTalking(false) sets
    /// mode and behaviour to None and stops the head animation.
    /// </summary>
    class TankControlBrain : EnemyPatternBrain
    {
        TankManagerAnimation tankAnimManager;

        public TankControlBrain()
        {
        }

        public override void setUp(EnemyPatternHeart heartControl)
        {
            // The cast throws if the animation manager is not a TankManagerAnimation.
            tankAnimManager = (TankManagerAnimation)heartControl.animationManager;
            base.setUp(heartControl);
        }

        public override void setTalking(bool talking)
        {
            if (talking)
            {
                strategicData.mode = EnemyMode.Narrated;
                narrativeBehaviour = NPCNarrativeBehaviour.Talk;

                tankAnimManager.startHeadAnimation();

                strategicData.narratedTurretDirection = RotationDirection.Fixed;
                strategicData.narratedMoveIntention = GridDirection.None;
            }
            else
            {
                strategicData.mode = EnemyMode.None;
                narrativeBehaviour = NPCNarrativeBehaviour.None;

                tankAnimManager.stopHeadAnimation();

            }
        }


    }
