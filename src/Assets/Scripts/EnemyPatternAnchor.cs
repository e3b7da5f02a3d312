/*
 * Holds the heart passed to setUp and that heart's baseControl, returning both through internal
 * getters; both are null until setUp runs.
 */
using UnityEngine;

	public class EnemyPatternAnchor : MonoBehaviour{

private EnemyPatternHeart heartControl;
private EnemyPatternBase baseControl;

public void setUp (EnemyPatternHeart heartControl)
{
    this.heartControl = heartControl;
    this.baseControl = heartControl.baseControl;
}

internal EnemyPatternHeart getEnemyHeartControl()
{
    return heartControl;
}

internal EnemyPatternBase getEnemyBaseControl()
{
    return baseControl;
}

}
