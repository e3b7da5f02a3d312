using UnityEngine;


    public class HoverManagerAnimation: EnemyPatternAnimation
    {

		public HoverManagerAnimation ()
		{}

   }
