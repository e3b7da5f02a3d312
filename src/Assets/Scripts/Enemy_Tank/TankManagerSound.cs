/*
 * Tank sound manager whose setUp does nothing.
 */
using UnityEngine;

public class TankManagerSound : EnemyPatternSound {

    public override void setUp(EnemyPatternHeart heartControl) {  }
}
