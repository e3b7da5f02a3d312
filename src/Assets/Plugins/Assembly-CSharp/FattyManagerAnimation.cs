/*
 * FatBoy animation manager adding nothing to EnemyPatternAnimation.
 */
using UnityEngine;


    public class FattyManagerAnimation: EnemyPatternAnimation
    {

		public FattyManagerAnimation ()
		{}

   }
