using UnityEngine;

		public class HoverManagerSound : EnemyPatternSound
		{
				public HoverManagerSound ()
				{}
		}
