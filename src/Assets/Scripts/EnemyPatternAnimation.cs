/*
 * Base component whose setup, save, restore and stop hooks are all empty virtual methods, doing
 * nothing unless a subclass overrides them.
 */
using UnityEngine;

	public class EnemyPatternAnimation : MonoBehaviour {

    public virtual void setUp(EnemyPatternHeart heartControl)
    {
    }

    public virtual void restoreSavedState(EnemySaveData saveData)
    {
    }

    public virtual void saveCurrentState(EnemySaveData saveData)
    {
    }

    public virtual void stopAllAnimations()
    {
    }

}
