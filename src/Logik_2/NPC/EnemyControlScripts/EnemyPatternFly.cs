/*
 * Keeps a hovering enemy hidden below the floor until it is alerted, then raises it. After alert,
 * each heartBeat lifts the enclosing space transform while the space above the figure is clear. On
 * reaching height 0 it tells the brain to switch to Kill mode.
 */
using UnityEngine;

public class EnemyPatternFly : IEnemyComponent
{
		
		private Transform space_trans;
		private Transform figure_trans;
		private Transform towel_trans;
		
		private EnemyStrategicData strategicData;
		private EnemyPatternBrain brainControl;
			
		private float depth = -20f;
		
		private const float raiseSpeed = 10f;
		
		internal bool alert = false; 
		
		private LayerMask layerCollision = (1 << 10) | (1 << 27);
	
		public void setUp(EnemyPatternHeart heartControl)
		{
				strategicData = heartControl.strategicData;
				brainControl = (EnemyPatternBrain)heartControl.brainControl;

				space_trans = heartControl.space_trans;
				figure_trans = heartControl.figure_trans;
				towel_trans = heartControl.towel_trans;

				initialize();
		}
		

		
		private void initialize()
		{
				// Only an enemy starting in Below mode is moved down to the hidden depth.
				if (strategicData.mode == EnemyMode.Below)
				{
						space_trans.position = new Vector3(space_trans.position.x, depth, space_trans.position.z);
				}

				
		}
		
		public void restoreSavedState(EnemySaveData saveData)
		{
				alert = false;
				initialize();
		}

		public void saveCurrentState(EnemySaveData saveData)
		{
		
		}
		

		
		private bool checkAirCollision()
		{
				if (Common.grappleGap) return true;
				
				// The ray starts 4 units above the figure and looks 40 units up; a grapple gap
				// counts as blocked.
				Vector3 rayStart = new Vector3(figure_trans.position.x, figure_trans.position.y + 4f, figure_trans.position.z);
				Ray ray = new Ray(rayStart, Vector3.up);

				return Physics.Raycast(ray, 40, layerCollision);
		}
		
		private void raisePosition()
		{
				// At 10 units per second, the rise from -20 takes 2 seconds.
				float height = space_trans.position.y + raiseSpeed * Time.deltaTime;

				if (height >= 0) 
				{
						height = 0;
						brainControl.switchToKillMode();
				}
				
				space_trans.position = new Vector3(space_trans.position.x, height, space_trans.position.z);
				// The towel follows the figure on the ground plane while it rises.
				towel_trans.position = new Vector3(figure_trans.position.x, 0, figure_trans.position.z);
				
				
		}
		


	public void heartBeat()
	{		
			if (alert)	// got alert
			{
					if (!checkAirCollision())// air to rise
					{
							raisePosition();
					}
			}
			
			

	}
	


}
