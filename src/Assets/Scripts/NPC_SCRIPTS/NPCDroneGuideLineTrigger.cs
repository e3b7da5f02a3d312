/*
 * Marks one piece of a coloured guide line. Awake turns the trigger's yaw and its relative
 * direction into a grid direction and lights the glow renderers for its colour. When a drone
 * anchor on layer 19 enters while its brain is in Program mode with the same colour, the drone is
 * guided in that direction and, on ramps, given ramp data; on exit both are undone. The anchor
 * found on entry is kept until exit, so a second drone entering replaces the first.
 */
using UnityEngine;

internal class NPCDroneGuideLineTrigger : MonoBehaviour
{
	public DroneColor guideColor = DroneColor.GuideColorA;
	
	public TriggerDirection relativeDirection;
	public bool isJoint;
	public bool isRamp;
	public bool isGate;
	
	public DroneRampLiftDirection rampPassDirection = DroneRampLiftDirection.up;

	public Renderer[] guideGlows;
	
	private GridDirection guideDirection = GridDirection.None;
	public Collider gateCollider_collider;
	public Collider rampUsedCollider_collider;
	
	private NPCDroneControlAnchor droneAnchorControl;
	private PatternDroneControlBrain droneBrainControl;
	private NPCDroneControlBase droneBaseControl;

	
	public enum TriggerDirection
	{
		straight,
		right,
		left,
		end
	}
	
	internal void  Awake()
	{
		if(relativeDirection != TriggerDirection.end)
		{
			int angle = (int)transform.eulerAngles.y;
			if(angle > 360)
			{
				angle -= 360;
			}
			else if(angle < 0)
			{
				angle += 360;
			}
		
			// Each case splits the yaw into quarter sectors, with (315, 45] as the first. straight
			// keeps the facing, so yaw 90 gives XPositiv. right and left shift it a quarter turn,
			// so at yaw 0 right gives XPositiv and left gives XNegativ.
			switch(relativeDirection)
			{
				case TriggerDirection.straight :
					if((angle > 315) | (angle <= 45))
					{
						//straight
						guideDirection = GridDirection.ZPositiv;
					}
					else if((angle > 45) && (angle <= 135))
					{
						//right
						guideDirection = GridDirection.XPositiv;
					}
					else if((angle > 135) && (angle <= 225))
					{
						//back
						guideDirection = GridDirection.ZNegativ;
					}
					else
					{
						//left
						guideDirection = GridDirection.XNegativ;
					}
					break;
					
				case TriggerDirection.right :
					if((angle > 315) | (angle <= 45))
					{
						//right
						guideDirection = GridDirection.XPositiv;
					}
					else if((angle > 45) && (angle <= 135))
					{
						//back
						guideDirection = GridDirection.ZNegativ;
					}
					else if((angle > 135) && (angle <= 225))
					{
						//left
						guideDirection = GridDirection.XNegativ;
					}
					else
					{
						//front
						guideDirection = GridDirection.ZPositiv;
					}
					break;
					
				case TriggerDirection.left :
					if((angle > 315) | (angle <= 45))
					{
						//left
						guideDirection = GridDirection.XNegativ;
					}
					else if((angle > 45) && (angle <= 135))
					{
						//front
						guideDirection = GridDirection.ZPositiv;
					}
					else if((angle > 135) && (angle <= 225))
					{
						//right
						guideDirection = GridDirection.XPositiv;
					}
					else
					{
						//back
						guideDirection = GridDirection.ZNegativ;
					}
					break;
			}			
		}
		else
		{
			// An end trigger still guides a matching drone, but with direction None.
			guideDirection = GridDirection.None;
		}
		
		// guideGlows holds the colour glows at 0 to 2 and the joint glows at 3 to 5, in colour
		// order A, B, C. Awake only enables them, and a colour other than A, B or C lights
		// nothing.
		if(guideGlows[0] != null)
		{
			switch(guideColor)
			{
				case DroneColor.GuideColorA :
					guideGlows[0].enabled = true;
					break;
				case DroneColor.GuideColorB :
					guideGlows[1].enabled = true;
					break;
				case DroneColor.GuideColorC :
					guideGlows[2].enabled = true;
					break;
			}
		}
		
		if(isJoint && guideGlows[3] != null)
		{
			switch(guideColor)
			{
				case DroneColor.GuideColorA :
					guideGlows[3].enabled = true;
					break;
				case DroneColor.GuideColorB :
					guideGlows[4].enabled = true;
					break;
				case DroneColor.GuideColorC :
					guideGlows[5].enabled = true;
					break;
			}
		}
	}
	
	internal void OnTriggerEnter(Collider enteringCollider)


	{
		GameObject triggeredObject = enteringCollider.gameObject;
		if(triggeredObject.layer == 19)
		{
			// Stored for OnTriggerExit, which acts on this remembered drone rather than on the
			// leaving collider.
			droneAnchorControl = triggeredObject.GetComponent<NPCDroneControlAnchor>();
			if(droneAnchorControl != null)
			{
				droneBrainControl = droneAnchorControl.getDroneBrainControl();
				droneBaseControl = droneAnchorControl.getDroneBaseControl();
				
				if(droneBrainControl.droneMode == DroneMode.Program)
				{
					if(droneBrainControl.droneColor == guideColor)
					{
						droneBrainControl.setGuided(true, guideDirection);
						
						if(isRamp)
						{
							droneBaseControl.setRamp(rampPassDirection, 
							                         transform.position,
							                         rampUsedCollider_collider);
							
							rampUsedCollider_collider.enabled = true;
						}
					}
				}
			}
		}
	}
	
	internal void OnTriggerExit(Collider leavingCollider)
	{
		if(leavingCollider.gameObject.layer == 19)
		{
			if(droneAnchorControl != null)
			{
				if(droneBrainControl.droneMode == DroneMode.Program)
				{
					if(droneBrainControl.droneColor == guideColor)
					{
						droneBrainControl.setGuided(false, GridDirection.None);
						droneBrainControl.initializedDirection = false;
						
						if(isRamp)
						{
							// Passing none, a zero position and null clears the ramp data set on
							// entry.
							droneBaseControl.setRamp(DroneRampLiftDirection.none, Vector3.zero, null);
							rampUsedCollider_collider.enabled = false;
						}
					}
				}
				
				// References are cleared whether or not the mode and colour still match.
				droneBaseControl = null;
				droneBrainControl = null;
				droneAnchorControl = null;
			}
		}
	}


}
