/*
 * Sound component base whose empty setUp is a hook for subclasses.
 */
using UnityEngine;

		public class EnemyPatternSound : MonoBehaviour
		{
				public EnemyPatternSound ()
				{
				}

				public virtual void setUp(EnemyPatternHeart heartControl)
				{

				}
		}
