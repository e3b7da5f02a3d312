/*
 * Hoverbot turret behaviour: a new turn starts only after the previous tween has finished,
 * choosing the narrated heading, aiming at the target in Kill and Search, or lining up with the
 * base in Randomly and Patrol; other modes keep the heading.
 */
using UnityEngine;

    public class HoverControlTurret : EnemyPatternTurret
    {
        public HoverControlTurret(float turretRotationSpeed)
            : base(turretRotationSpeed)
        {
        }

        public override void heartBeat()
        {

            if (strategicData.turretReady)
            {

                switch (strategicData.mode)
                {
                    case EnemyMode.Narrated:
                        narrateHeading();
                        break;

                    case EnemyMode.Kill:
                        aimHeading();
                        break;

                    case EnemyMode.Search:
                        aimHeading();
                        break;

                    case EnemyMode.Randomly:
                        alignHeading();
                        break;

                    case EnemyMode.Patrol:
                        alignHeading();
                        break;
                }
            }
        }
    }
